/*
 * Base class for popup forms. On Awake the form moves under UICanvas and scales its window in with
 * an overshoot. The tween uses unscaled time, so it still plays when timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Form : MonoBehaviour
{
	protected void Awake()
	{
		this.transform.SetParent(UICanvas.instance.transform, false);
		if (window != null) {
			window.transform.DOScale (1, 0.5f).ChangeStartValue (Vector3.zero).SetEase (Ease.OutBack).SetUpdate (true);
		}
	}

	public GameObject window;

	public virtual void Close()
	{
		Destroy(this.gameObject);
	}
}
