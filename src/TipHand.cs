/*
 * A hint hand that points at UI. Awake sets the static instance, and Show and Hide toggle its
 * CanvasGroup alpha. DoMove and DoClick kill any running tweens before starting new DOTween ones,
 * so one move and scale pair plays at a time. DoClick slides the hand in diagonally while
 * shrinking it, then plays both tweens backward and spawns a fading click effect next to the hand.
 */
using DG.Tweening;
using UnityEngine;

public class TipHand : MonoBehaviour
{
	public static TipHand instance = null;
	public GameObject ClickEffect;
    private CanvasGroup CG;
    private Tween moveTween;
    private Tween scaleTween;
	// Use this for initialization
	void Awake()
	{
        instance = this;
        CG = GetComponent<CanvasGroup>();
    }

	void Start() {

	}
	
	// Update is called once per frame
	void Update()
	{

	}

    public void Hide()
    {
        CG.alpha = 0;
    }
    public void Show()
    {
        CG.alpha = 1;
        gameObject.GetComponent<Canvas>().overrideSorting = true;
        gameObject.GetComponent<Canvas>().sortingOrder = 5;
    }

    public void DoMove(Vector3 start,Vector3 end,float time,bool loop=true)
    {
        gameObject.SetActive(true);
        if (moveTween != null)
        {
            moveTween.Kill();
        }
        if (scaleTween != null)
        {
            scaleTween.Kill();
        }
        // A loop value of true passes -1, DOTween's infinite loop count.
        moveTween = transform.DOMove(end, time).ChangeStartValue(start).SetLoops(loop ? -1 : 1);
    }
    public void DoClick(Vector3 position, float time)
    {
        gameObject.SetActive(true);
        if (moveTween != null)
        {
            moveTween.Kill();
        }
        if (scaleTween != null)
        {
            scaleTween.Kill();
        }
        // SetAutoKill(false) keeps both tweens alive after they complete so PlayBackwards can
        // reverse them; the start point is 10 units right of and 10 units below the target.
        moveTween = transform.DOMove(position, time).ChangeStartValue(position+Vector3.right*10+Vector3.down*10).SetAutoKill(false).OnComplete(() => {
            moveTween.PlayBackwards();
            scaleTween.PlayBackwards();
            GameObject go= GameObject.Instantiate(ClickEffect);
            go.transform.SetParent(UICanvas.instance.transform,true);
            go.transform.position = transform.position ;
            go.SetActive(true);
			go.GetComponentInChildren<Canvas>().overrideSorting = true;
			go.GetComponentInChildren<Canvas>().sortingOrder = 8;
            // Placed one sibling index before the hand.
            go.transform.SetSiblingIndex(transform.GetSiblingIndex()-1);
            go.transform.DOScale(Vector3.one * 1.2f, 0.5f);
            go.GetComponent<CanvasGroup>().DOFade(0.5f, 0.5f).OnComplete(() => { Destroy(go); });
        });
        scaleTween = transform.DOScale(Vector3.one * 0.9f, time).ChangeStartValue(Vector3.one).SetAutoKill(false);
    }
    public void Pause()
    {
        if (moveTween != null)
        {
            moveTween.Pause();
        }
        if (scaleTween != null)
        {
            scaleTween.Pause();
        }
        gameObject.SetActive(false);
    }
    public void Remove()
    {
        // Pause deactivates the object first; the tweens are then killed and the GameObject
        // destroyed.
        Pause();
        if (moveTween != null)
        {
            moveTween.Kill();
        }
        if (scaleTween != null)
        {
            scaleTween.Kill();
        }
        Destroy(gameObject);
    }
}
