/*
 * Shows a named sprite from a SpriteAtlas on the Image of the same object, adding the Image on
 * first use. Setting atlas picks the atlas's first sprite when no name is set, then re-applies the
 * name through spriteName. That lookup warns when the sprite is missing and otherwise moves the
 * pivot to match the sprite's own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UGUISprite :MonoBehaviour
{
	[HideInInspector][SerializeField] private SpriteAtlas mAtlas;
	[HideInInspector][SerializeField] private string mSpriteName;
	private Image mImage;
	
	private Sprite mSprite
	{
		get{
			if(mImage==null)
			{
				mImage=gameObject.GetOrAddComponent<Image>();
			}
			return mImage.sprite;
		}
		set
		{
			if(mImage==null)
			{
				mImage=gameObject.GetOrAddComponent<Image>();
			}
			mImage.sprite=value;		
			mImage.enabled=false;//强制刷新显示
			mImage.enabled=true;
		}
	}

	public SpriteAtlas atlas
	{
		get
		{
			return mAtlas;
		}
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;

				if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
				{
					SetAtlasSprite(mAtlas.spriteList[0]);
					mSpriteName = mSprite.name;
				}	

				if (mAtlas != null && !string.IsNullOrEmpty(mSpriteName))
				{
					// Re-applies the kept name so the sprite is fetched from the new atlas.
					string sprite = mSpriteName;
					mSpriteName = string.Empty;
					spriteName = sprite;
				}
			}
		}
	}
	void SetAtlasSprite (Sprite sp)
	{
		if (sp != null)
		{
			mSprite = sp;
			mSpriteName = mSprite.name;
		}
		else
		{
			mSpriteName = (mSprite != null) ? mSprite.name : string.Empty;
			mSprite = sp;
		}
	}
	       
	public string spriteName
	{
		get
		{
			return mSpriteName;
		}
		set
		{
			// An empty value clears sprite and name. A non-empty value only acts when an atlas is
			// set; without one, nothing changes.
			if (string.IsNullOrEmpty(value))
			{
				if (string.IsNullOrEmpty(mSpriteName))
				{
					return;
				}
				mSprite = null;
				mSpriteName = string.Empty;
			}
			else if (mAtlas != null)
			{
				mSpriteName = value;
				mSprite= mAtlas.GetSprite(mSpriteName);
				
				if (mSprite == null)
				{
					Debug.LogWarning("当前图集不存在名字为" + mSpriteName + "的图片");
				}
				else{
					// Pivot is the sprite's pixel pivot over its pixel size, e.g. (50, 0) in a 100
					// by 200 rect gives (0.5, 0).
					mImage.rectTransform.pivot=new Vector2(mSprite.pivot.x/mSprite.rect.width,mSprite.pivot.y/mSprite.rect.height);
				}
			}
		}
	}
	
	public bool HasSprite(string nameStr)
	{
		return mAtlas != null && mAtlas.GetSprite(nameStr) != null;
	}

	public void setSpriteGrey(bool isGrey)
	{
        if (mImage == null)
        {
            mImage = gameObject.GetOrAddComponent<Image>();
        }
        // Grey is a black tint, so the image darkens fully rather than losing colour.
        mImage.color =isGrey?Color.black:Color.white;
	}
}
