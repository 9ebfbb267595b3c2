// Stands in for the TJ SDK's singleton base of LORVOTEC and its way of answering through messages to that object.
using UnityEngine;

public class TJSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	/// <summary>Made on first use: a GameObject named as the class, kept across scene loads, holding T.</summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				instance = go.AddComponent<T>();
			}
			return instance;
		}
	}

	/// <summary>Reaching Instance has already made the object; callers may call this any number of times.</summary>
	public void Setup() { }

	public void TJLog(string msg) { Debug.Log(msg); }

	public void TJLogError(string msg) { Debug.LogError(msg); }
}

/// <summary>Answers a call as the native SDK does: a message with a result string to the LORVOTEC object.</summary>
static class SDKMessage
{
	internal static void Send(string method, string result)
	{
		GameObject go = GameObject.Find("LORVOTEC");
		if (go != null)
			go.SendMessage(method, result);
	}
}
