/*
 * Spins the object about its Z axis by angle times fixedDeltaTime every rendered frame.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour {
    public float angle;
    // Update is called once per frame
    void Update () {
        transform.rotation *= Quaternion.Euler(0,0,angle * Time.fixedDeltaTime);
	}
}
