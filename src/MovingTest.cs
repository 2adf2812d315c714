using UnityEngine;
using UnityEngine.UI;
using System.Collections;


/// <summary>
/// Slides a RectTransform up from y = -500 to its laid-out position, optionally followed by a small
/// bounce.
/// </summary>
public class MovingTest : MonoBehaviour
{

    public float timeOfTravel = 0.3f;
    public bool shaking = true;
    public float offset = 40.0f;
    private float start = -500; // Time when the movement started.
    private RectTransform rectTransform;
    private float normalizedValue;
    private Vector3 from;
    private Vector3 to;
    private float width;
    private float bottom;
    private float end;
    private float left;
    // Use this for initialization
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Captures the laid-out offsets and width before anything moves; StartMoving restores them
        // at the end.
        bottom = rectTransform.offsetMin.y;
        end = -rectTransform.offsetMax.y;
        width = rectTransform.rect.width;
    }
    void Start()
    {
        // left keeps its default of 0, so both points share x = 0 and the slide is vertical only.
        from = new Vector3(left, start, 0);
        to = new Vector3(left, end, 0);
        rectTransform.anchoredPosition = from;
    }
    /// <summary>
    /// Snaps back to the start point; pass true to replay the slide.
    /// </summary>
    public void AnimationRebind(bool execute = false)
    {
        rectTransform.anchoredPosition = from;
        if (execute)
            StartCoroutine(StartMoving());
    }
    public IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds)
    {
        float t = 0f;
        // Mathf.SmoothStep clamps t, so overshooting 1 on the last frame still lands exactly on
        // endpos. seconds must be above zero.
        while (t <= 1f)
        {
            t += Time.deltaTime / seconds;
            rectTransform.anchoredPosition = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }
    }

    public IEnumerator StartMoving()
    {
        float currentTime = 0;
        // normalizedValue can pass 1 on the last frame; Vector3.Lerp clamps it, so the panel never
        // moves past the target.
        while (currentTime <= timeOfTravel)
        {
            currentTime += Time.deltaTime;

            // Calculate how far along we are as a percentage
            // between 0 and 1.
            normalizedValue = currentTime / timeOfTravel;

            // Move the actual GameObject.
            rectTransform.anchoredPosition = Vector3.Lerp(from, to, normalizedValue);

            // return null tells Unity to return execution to the
            // Engine, which will continue running until next frame
            // then pick up right after this line.  This is the
            // Coroutine magic.
            yield return null;
        }
        // Force the ending value to be the target value at the
        // end.  If we didn't do this it would be possible to arrive
        // at 99.8% of the final value, since we might have moved past
        // before we could check.
        rectTransform.offsetMin = new Vector2(left, bottom);
        // Restores the offsets and width captured in Awake, so the panel ends exactly on its
        // layout.
        rectTransform.offsetMax = new Vector2(left, -end);
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);

        if (shaking)
        {
            Vector3 bottomPos = rectTransform.anchoredPosition;
            Vector3 upPos = new Vector3(bottomPos.x, bottomPos.y + offset);
            // offset is in anchored-position units, so the default 40 lifts the panel by 40.
            yield return StartCoroutine(SmoothMove(bottomPos, upPos, 0.2f));
            StartCoroutine(SmoothMove(upPos, bottomPos, 0.3f));
        }
        yield return null;

    }
}
