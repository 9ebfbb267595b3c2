/*
 * Keeps an editable list of sprites, fetches one by exact name, and searches names by a
 * case-insensitive full match or by space-separated keywords.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpriteAtlas : MonoBehaviour
{
	[HideInInspector][SerializeField] public Texture2D texture;
	
	[HideInInspector][SerializeField] public string selectSpriteName;//在unity 编辑器内使用
	public List<Sprite> mSprites = new List<Sprite>();
	
	public List<Sprite> spriteList
	{
		get
		{
			return mSprites;
		}
		set
		{
			mSprites.Clear();
			mSprites = value;
		}
	}
	
	public Sprite GetSprite(string name)
	{
		// Case-sensitive; yields null when no sprite has that name.
		return spriteList.Find(delegate(Sprite a){return a.name==name;});
	}
	
	public List<string> GetListOfSprites(string match)
	{
		List<string> names = new List<string>();		
		for (int i = 0, imax = mSprites.Count; i < imax; ++i)
		{
			Sprite sp = mSprites[i];
			// A case-insensitive exact match ends the search with that single name.
			if (sp != null && !string.IsNullOrEmpty(sp.name) && string.Equals(match, sp.name, StringComparison.OrdinalIgnoreCase))
			{
				names.Add(sp.name);
				return names;
			}
		}		
		
		// Otherwise each word must occur in the lower-cased name: "red hat" keeps "Hat_Red_01" but
		// drops "Hat_Blue"; a blank query has no words, so every named sprite passes.
		string[] keywords = match.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < keywords.Length; ++i)
			keywords[i] = keywords[i].ToLower();
		
		for (int i = 0, imax = mSprites.Count; i < imax; ++i)
		{
			Sprite sp = mSprites[i];
			
			if (sp != null && !string.IsNullOrEmpty(sp.name))
			{
				string tl = sp.name.ToLower();
				int matches = 0;

				for (int b = 0; b < keywords.Length; ++b)
				{
					if (tl.Contains(keywords[b])) matches++;
				}
				if (matches == keywords.Length) names.Add(sp.name);
			}
		}		
		return names;
	}
}
