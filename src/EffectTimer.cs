/*
 * Runs coroutines on a host object that is created when first needed, so they outlive whatever
 * started them. EndAll destroys the host, which stops every coroutine on it, and the next Do
 * builds a new host.
 */
using UnityEngine;
using System.Collections;

public class EffectTimer : MonoBehaviour
{
	//单例
	private static EffectTimer instance = null;

	//执行一个协程
	public static void Do(IEnumerator todo)
	{
		// Unity's null check also treats a destroyed host as null.
		if (EffectTimer.instance == null) {
			EffectTimer.instance = new GameObject ("EffectTimer").AddComponent<EffectTimer> ();
		}
		EffectTimer.instance.StartCoroutine (todo);
	}

	//强行结束所有协程
	public static void EndAll()
	{
		if (EffectTimer.instance != null)
			Destroy (EffectTimer.instance.gameObject);
	}
}
