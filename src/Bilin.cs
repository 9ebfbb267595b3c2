/*
 * Pulses three objects one at a time in a fixed repeating order, and opens a tip form on request.
 * The coroutine bilin grows one object from zero to triple size over 0.3 seconds, snaps it back to
 * zero when its tween ends, then waits 0.3 seconds before the next. The cycle bl1, bl3, bl1, bl2,
 * bl3, bl2 repeats.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Bilin : MonoBehaviour {

    public GameObject bl1;
    public GameObject bl2;
    public GameObject bl3;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Never ends on its own; it runs until the coroutine is stopped or its GameObject is
    /// deactivated or destroyed.
    /// </summary>
    private IEnumerator bilin()
    {
        while (true)
        {
            // ChangeStartValue makes every pulse begin at zero whatever the current scale, and
            // OnComplete hides the object again between pulses.
            bl1.transform.DOScale(Vector3.one * 3, 0.3f).ChangeStartValue(Vector3.zero).OnComplete(delegate { bl1.transform.localScale = Vector3.zero;});
            // The wait equals the tween length, so the pulses follow each other without
            // overlapping.
            yield return new WaitForSeconds(0.3f);
            bl3.transform.DOScale(Vector3.one * 3, 0.3f).ChangeStartValue(Vector3.zero).OnComplete(delegate { bl3.transform.localScale = Vector3.zero;});
            yield return new WaitForSeconds(0.3f);
            bl1.transform.DOScale(Vector3.one * 3, 0.3f).ChangeStartValue(Vector3.zero).OnComplete(delegate { bl1.transform.localScale = Vector3.zero;});
            yield return new WaitForSeconds(0.3f);
            bl2.transform.DOScale(Vector3.one * 3, 0.3f).ChangeStartValue(Vector3.zero).OnComplete(delegate { bl2.transform.localScale = Vector3.zero;});
            yield return new WaitForSeconds(0.3f);
            bl3.transform.DOScale(Vector3.one * 3, 0.3f).ChangeStartValue(Vector3.zero).OnComplete(delegate { bl3.transform.localScale = Vector3.zero;});
            yield return new WaitForSeconds(0.3f);
            bl2.transform.DOScale(Vector3.one * 3, 0.3f).ChangeStartValue(Vector3.zero).OnComplete(delegate { bl2.transform.localScale = Vector3.zero;});
            yield return new WaitForSeconds(0.3f);
        }
    }

	public void ShowTip()
	{
		// The tip form is created before NewPlayer.StarClick runs.
		TipGridForm.Create ();
		NewPlayer.StarClick ();
	}
}
