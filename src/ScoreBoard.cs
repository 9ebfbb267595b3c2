/*
 * Keeps a static instance and writes Global.MaxScore into Info every frame; ShowBoard does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoard : MonoBehaviour
{
    public static ScoreBoard instance = null;

    public Text Info;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        Info.text = "" + Global.MaxScore;
    }

    public void ShowBoard()
    {
    }
}
