/*
 * Keeps this object alive across scene loads and hands app pause, resume and quit to Umeng so its
 * sessions follow the app.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);
	}
	void OnApplicationPause(bool isPause)
	{
		if(isPause)
		{
			Umeng.Analytics.onPause();
		}else{
			Umeng.Analytics.onResume();

		}
	}
	void OnApplicationQuit()
	{
		Umeng.Analytics.onKillProcess();
	}
}
