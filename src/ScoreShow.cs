/*
 * Animates the displayed score toward Global.Score over 0.8 seconds. It restarts from the
 * currently shown value whenever the score changes again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreShow : MonoBehaviour
{
    int startNum, endNum, currentNum;
    float time;
    Text Info;
    // Use this for initialization
    void Start()
    {
        startNum = Global.Score;
        endNum = Global.Score;
        currentNum = Global.Score;
        Info = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (endNum != Global.Score)
        {
            startNum = currentNum;
            endNum = Global.Score;
            time = 0;
        }
        if ((time += Time.deltaTime) < 0.8f)
        {
            // Linear and truncated. For example, going from 100 to 160, at time 0.4 the label
            // shows 100 + 60 * 0.5 = 130.
            currentNum = startNum + (int)((endNum - startNum) * time / 0.8f);
        }
        else
        {
            currentNum = Global.Score;
        }
        Info.text = currentNum + "";
    }
}
