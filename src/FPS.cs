/*
 * Counts frames over each window of about one second and writes the count to the Text, keeping
 * itself drawn after its siblings.
 */
using UnityEngine;
using UnityEngine.UI;
public class FPS : MonoBehaviour {
    private Text fpsShow;
    private int fps;
    private float t = 1f;
    void Awake()
    {
        fpsShow = GetComponent<Text>();
    }
    void Update()
    {
        transform.SetAsLastSibling();
        if ((t -= Time.unscaledDeltaTime) <= 0f)
        {
            fpsShow.text = fps+" fps";
            fps = 0;
            t += 1f;
        }
        else
        {
            fps++;
        }
    }
}
