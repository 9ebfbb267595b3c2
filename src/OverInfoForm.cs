/*
 * Fades the form's image in from clear to white over 1.2 seconds. Close fades it back out before
 * closing and refreshes every plan at once, while Create instantiates the prefab only when no
 * instance exists.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class OverInfoForm : Form {
	public static GameObject PREFAB;
	public Image image;
	public static OverInfoForm instance = null;
	void Awake()
    {
		base.Awake();
		instance = this;
	}

    void Start()
    {
		image.DOColor(Color.white, 1.2f).ChangeStartValue(Color.clear).OnComplete(() => 
		{EffectTimer.Do(delay()); });
	}
	IEnumerator delay()
	{
		yield return new WaitForSeconds(0.6f);
	}

	public override void Close()
	{
		image.DOColor(Color.clear, 1.2f).ChangeStartValue(Color.white).OnComplete(() =>
		{base.Close();  });
		foreach (var plan in Plan.Plans)
		{
			plan.Reflash();
		}

	}
	public static void Create()
	{
		if (instance == null)
			Instantiate(PREFAB);
	}
}
