/*
 * Shows a single fading text tag on the UI canvas. Create reuses the live instance or instantiates
 * PREFAB, whose Awake registers itself. Set fades the text in over 0.9 s, fades it out over 0.9 s
 * and then destroys the object, after which Create builds a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TagText : MonoBehaviour {
    public static GameObject PREFAB;
    public static TagText instance;
    public Text Info;

    Tween tween;

    public static TagText Create()
    {
        if (instance != null)
        {
            return instance;
        }
        // Instantiate runs Awake immediately on an active prefab, so instance already points at
        // the new copy on the next line.
        GameObject.Instantiate(PREFAB);
        return instance;
    }

    void Awake()
    {
        instance = this;
        transform.SetParent(UICanvas.instance.transform, false);
    }

    public void Set(string s)
    {
        // Setting the same text while a tween exists does nothing. Different text kills the
        // current fade and restarts the fade-in.
        if (tween != null)
        {
            if (Info.text != s)
            {
                tween.Kill();
            }
            else
            {
                return;
            }
        }
        Info.color = new Color(1, 1, 1, 0);
        tween = Info.DOColor(Color.white, 0.9f).OnComplete(() =>
        {
            tween = Info.DOColor(new Color(1, 1, 1, 0), 0.9f).OnComplete(() => Destroy(gameObject));
        });
        Info.text = s;
    }
}
