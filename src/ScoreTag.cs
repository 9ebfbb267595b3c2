/*
 * Spawns floating score text on the UI canvas. Create instantiates PREFAB, which must be set
 * beforehand, at a world position. Start then lifts the text 100 units over 0.5 s, after which
 * Remove drops it 50 units, fades it out over 0.3 s and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreTag : MonoBehaviour
{
    public static GameObject PREFAB;
    public Text Info;

    
    void Awake()
    {
        // Passing false keeps the prefab's local layout under the canvas. Create assigns the world
        // position only after this reparenting.
        transform.SetParent(UICanvas.instance.transform, false);
        Info = GetComponent<Text>();
    }
	
    void Start()
    {
        transform.DOMove(transform.position + Vector3.up * 100, 0.5f).OnComplete(() => Remove());
    }

    private void Remove()
    {

        transform.DOMove(transform.position + Vector3.down * 50, 0.3f);
        Info.DOColor(Color.clear, 0.3f).OnComplete(() => Destroy(gameObject));
    }
    
    public static void Create(Vector3 position, string s)
    {
        ScoreTag scoreTag = GameObject.Instantiate(PREFAB).GetComponent<ScoreTag>();
        scoreTag.transform.position = position;
        scoreTag.Info.text = s;
    }
}
