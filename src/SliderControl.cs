using UnityEngine;
using UnityEngine.UI;

public class SliderControl : MonoBehaviour
{
    public float mTargetValue = 0.5f;
    private ScrollRect scrollRect;
    private bool moving;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.horizontalNormalizedPosition = mTargetValue;
    }

    public void SetTargetValue(float value)
    {
        mTargetValue = value;
        moving = true;
    }

    public void SetNext()
    {
        SetTargetValue(Mathf.Min(mTargetValue + 0.5f, 1f));
    }

    public void SetPre()
    {
        SetTargetValue(Mathf.Max(mTargetValue - 0.5f, 0f));
    }

    void Update()
    {
        if (moving)
        {
            scrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(scrollRect.horizontalNormalizedPosition, mTargetValue, Time.deltaTime * 2f);
            moving = scrollRect.horizontalNormalizedPosition != mTargetValue;
        }
    }
}
