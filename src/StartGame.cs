/*
 * Acts as a tap-to-start overlay: Start freezes game time, and a full click, press then release,
 * resumes time, removes the overlay, loads the grid and sets Global.isGame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartGame : MonoBehaviour {

    private bool click;
	
    void Awake()
    {
    }

    void Start()
    {
        Time.timeScale = 0;
    }

    void Update()
    {
        // Update still runs while timeScale is 0, so input is polled during the pause. A release
        // counts only after a press this object has seen.
        if (Input.GetMouseButtonDown(0))
        {
            click = true;
        }
        if (Input.GetMouseButtonUp(0) && click)
        {
            Time.timeScale = 1;
            Destroy(this.gameObject);
            Grid.LoadAll();
            Global.isGame = true;
        }
    }
}
