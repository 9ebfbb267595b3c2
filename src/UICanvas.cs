using UnityEngine;

public class UICanvas : MonoBehaviour {
    public static UICanvas instance;
	// Use this for initialization
	void Awake () {
        instance = this;
    }

}
