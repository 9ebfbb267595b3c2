/*
 * Spins the object about its Z axis by angle degrees a second.
 */
using UnityEngine;

public class AutoRotation : MonoBehaviour {
    public float angle;
    // Update is called once per frame
    void Update () {
        transform.rotation *= Quaternion.Euler(0,0,angle * Time.deltaTime);
	}
}
