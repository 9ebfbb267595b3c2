/*
 * Shows Global.Score divided by five with integer division. When that value changes, it counts
 * from the number on screen to the new one over 0.8 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CoinShow : MonoBehaviour {

    private int startNum;
	private int endNum;
	private int currentNum;
	private float time;

	Text Info;

	// Use this for initialization
	void Start () {
		startNum = Global.Score / 5;
		endNum = Global.Score / 5;
		currentNum = Global.Score / 5;
        Info = this.GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
		// A new target restarts the count from the number now shown, so a change during a count
		// carries on without a jump.
		if (endNum != Global.Score / 5) {			
			startNum = currentNum;
			endNum = Global.Score / 5;
			time = 0f;
		}

		if ((time += Time.deltaTime) < 0.8f) {
			// With start 10, end 30 and time 0.4, this gives 10 + (int)(20 × 0.5) = 20.
			currentNum = startNum + (int)((endNum - startNum) * time / 0.8f);
		} else {
			currentNum = Global.Score / 5;
		}
		Info.text = currentNum + string.Empty;
	}
}
