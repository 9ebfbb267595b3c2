/*
 * Shows the camera's render target texture in the RawImage once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RanderHelper : MonoBehaviour {
    public RawImage iawImage;
    public Camera camera;
	// Use this for initialization
	void Start () {
        iawImage.texture = camera.targetTexture;
	}
	
}
