/*
 * Spawns short-lived UI effects and destroys them when their tweens end. Create1 flies a sprite
 * chosen by type toward a point. Create2 grows and fades a sprite in place. Create3 runs
 * BombEffect on EffectTimer, so three stacked bomb images pop in and shrink away.
 * CollectSuperStuff lifts an image and flies it to a target, then updates GamePanel. The static
 * prefabs and sprite tables come from Global.Awake.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using System.Collections;

public class Effect : MonoBehaviour
{
	public Image image;
	//爆炸图片
	public static Sprite[] EffectSprites = new Sprite[8];
	//Prefab路径
	public static GameObject PREFAB = null;

	public static GameObject Bomb1;
	public static GameObject Bomb2;
	public static GameObject Bomb3;

	//单例
	public static Effect instance = null;

	/// <summary>
	/// Runs inside Instantiate, so each effect, including the bomb images, is already under the
	/// canvas when the Create methods set its position. instance ends up pointing at the newest
	/// effect.
	/// </summary>
	private void Awake()
	{
		Effect.instance = this;
		image = GetComponent<Image>();
		transform.SetParent(UICanvas.instance.transform, false);
	}

	//删除效果
	private void Remove()
	{
		//说明结束了，所以删除本身
		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update()
	{

	}

	//从块到块
	public static void Create1(Block.BlockType bt, Vector2 start, Vector2 end)
	{
		Create1(bt, start, end, Vector3.one);
	}
	public static void Create1(Block.BlockType bt, Vector2 start, Vector2 end, Vector3 scale)
	{
		// Stops short of the target by (Grid.W + Grid.H) / 8. With W = H = 100 that is 25 units.
		// If start equals end, normalized is zero and end stays the same.
		end -= (end - start).normalized * ((Grid.W + Grid.H) / 8);
		// The angle from start to end, minus 180 degrees, turns the sprite's negative x axis
		// toward the direction of travel.
		Effect e = Object.Instantiate(Effect.PREFAB, Vector2.zero, Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(end.y - start.y, end.x - start.x) * Mathf.Rad2Deg - 180))).GetComponent<Effect>();
		e.transform.position = start;
		e.transform.localScale = scale;
		// The block type's numeric value picks the sprite, and SetNativeSize then sizes the image
		// to that sprite.
		e.image.overrideSprite = Effect.EffectSprites[(int)bt];
		e.image.SetNativeSize ();
		// The object destroys itself once the 0.3-second move finishes.
		e.transform.DOMove(end, 0.3f).ChangeStartValue(start).OnComplete(delegate { e.Remove(); });
	}

	//在块上居中
	public static void Create2(Block.BlockType bt, Vector2 position)
	{
		Create2(bt, position, Vector3.one);
	}
	public static void Create2(Block.BlockType bt, Vector2 position, Vector3 scale)
	{
		Effect e = Object.Instantiate(Effect.PREFAB, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
		e.transform.position = position;
		e.transform.localScale = scale;
		e.image.overrideSprite = Grid.ColorSprites[(int)bt];
		e.image.SetNativeSize ();
		// Doubles the size while fading to clear over the same 0.3 seconds. Only the colour tween
		// destroys the object.
		e.transform.DOScale(scale * 2, 0.3f).ChangeStartValue(scale);
		e.image.DOColor(Color.clear, 0.3f).ChangeStartValue(Color.white).OnComplete(delegate { e.Remove(); });
	}

	//以中间为中心爆炸的效果
	static IEnumerator BombEffect(Vector2 position,Vector3 scale,Transform parent)
	{
		Effect e1 = Object.Instantiate(Effect.Bomb1, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
		// With no parent given, each image stays under the canvas where Effect.Awake placed it.
		if(parent != null)
		{
			e1.transform.SetParent(parent);
		}
		e1.transform.position = position;
		Tween t1 = e1.transform.DOScale(scale, 0.2f).ChangeStartValue(Vector3.zero).SetAutoKill(false);
		yield return new WaitForSeconds(0.05f);
		Effect e2 = Object.Instantiate(Effect.Bomb2, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
		if(parent != null)
		{
			e2.transform.SetParent(parent);
		}
		e2.transform.position = position;
		Tween t2 = e2.transform.DOScale(scale, 0.2f).ChangeStartValue(Vector3.zero).SetAutoKill(false);
		yield return new WaitForSeconds(0.05f);
		Effect e3 = Object.Instantiate(Effect.Bomb3, Vector2.zero, Quaternion.identity).GetComponent<Effect>();
		if(parent != null)
		{
			e3.transform.SetParent(parent);
		}
		e3.transform.position = position;
		Tween t3 = e3.transform.DOScale(scale, 0.2f).ChangeStartValue(Vector3.zero).SetAutoKill(false);
		// After this wait the third tween has just finished, and the first two finished earlier.
		yield return new WaitForSeconds(0.2f);
		t1.PlayBackwards();
		t2.PlayBackwards();
		t3.PlayBackwards();
		// The third image is destroyed only when its rewind completes.
		t3.OnRewind (delegate {
			t3.Kill (false);
			Destroy(e3.gameObject);});
		yield return new WaitForSeconds(0.05f);
		// Unity's overloaded null check also skips an object that was already destroyed elsewhere.
		// The first image goes 0.05 seconds into the reverse and the second after 0.1 seconds,
		// before their 0.2-second rewinds end.
		if (e1 != null) {
			t1.Kill (false);
			Destroy (e1.gameObject);
		}
		yield return new WaitForSeconds(0.05f);
		if (e2 != null) {
			t2.Kill (false);
			Destroy (e2.gameObject);
		}
		yield return new WaitForSeconds(0.1f);
	}

	public static void Create3(Vector2 position)
	{
		Create3(position, Vector3.one);
	}
	public static void Create3(Vector2 position, Vector3 scale)
	{
		// The coroutine runs on EffectTimer's host rather than on an effect, so it is not tied to
		// any effect object's life. EffectTimer.EndAll stops it.
		EffectTimer.Do(BombEffect(position,scale,null));
	}
	public static void Create3(Vector2 position, Vector3 scale,Transform parent)
	{
		EffectTimer.Do(BombEffect(position,scale,parent));
	}

	//通关收集块
	public static void CollectMaterial (GameObject obj, Vector3 collectTF)
	{
	}

	//超级卡片收集
	public static void CollectSuperStuff(GameObject obj, Vector3 collectTF)
	{
		// Needs an active GameObject named Grids in the scene to act as the parent.
		GameObject stuff = new GameObject ("superStuffImg");
		stuff.transform.SetParent (GameObject.Find ("Grids").transform);
		stuff.transform.position = obj.transform.position;
		// Starts at 0.3 of the source's scale and grows to 3 over 0.5 seconds while rising 20
		// units over 0.6 seconds.
		stuff.transform.localScale = obj.transform.localScale * 0.3f;
		stuff.AddComponent<Image> ();
		stuff.GetComponent<Image> ().sprite = Block.BlockSprites[7];
		SoundManager.Play (SoundManager.SoundType.getitem1);
		stuff.transform.DOScale (new Vector3 (3, 3, 0), 0.5f);
		Vector3 BornPos = stuff.transform.position;
		stuff.transform.DOMove (new Vector3 (BornPos.x,BornPos.y + 20, 0), 0.6f).SetEase (Ease.OutCubic).OnComplete (delegate {
			stuff.transform.DOScale (new Vector3 (1.5f, 1.5f, 0), 0.4f);
			// The second stage shrinks the image to 1.5 and moves it to 3 units below collectTF.
			// On arrival it plays the sound, updates the count and destroys the image.
			stuff.transform.DOMove (new Vector3 (collectTF.x,collectTF.y - 3, 0), 0.4f).SetEase (Ease.InOutQuint).OnComplete (delegate {
				SoundManager.Play(SoundManager.SoundType.getitem);
				GamePanel.instance.ChangeSuperStuffCount();
				GameObject.Destroy(stuff);});});
	}
}
