/*
 * Turns one press-and-hold button into two capture modes: a short tap takes a screenshot, and a
 * hold past half a second records a video of up to ten seconds while the indicator image fills.
 * OnPressed starts a timer coroutine, which hands over to the recording coroutine once the
 * threshold passes. OnReleased then decides what to do from which coroutine handle is still
 * non-null. When the previous scene was ProfileScene, a press takes a screenshot at once and no
 * timer starts. GUIManager work is triggered by method name through Unity's Invoke.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CaptureButton : MonoBehaviour
{
    [SerializeField] private GUIManager guiManager;
    [SerializeField] private MaskSceneScroll scrollSnap;
    [SerializeField] private Image indicator;

    private GameManager gameManager;
    /// <summary>
    /// timestamp starts as the press time and is reset when recording begins, so the indicator fill
    /// counts from the start of recording, not from the press. timeThresshold and videLength are in
    /// seconds.
    /// </summary>
    private float timestamp, time, timeThresshold = .5f, videLength = 10f;
    private bool pressed, capturing;

    private Coroutine thressholdCoroutine, captureCoroutine;

    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void OnPressed()
    {
        if (scrollSnap != null)
        {
            // A locked mask button blocks the press; OnReleased checks the same flag, so neither
            // half of the gesture runs.
            if (scrollSnap.maskBtn.locked) return;

            pressed = true;
            if (gameManager.previousScene == "ProfileScene")
            {
                SoundManager.instance.PlaySound("CaptureButton1");
                guiManager.Invoke("CaptureScreenshot", 0f);
            }
            else
            {
                timestamp = Time.time;
                thressholdCoroutine = StartCoroutine(ThressholdCoroutine());
            }
        }
        else
        {
            pressed = true;
            timestamp = Time.time;
            thressholdCoroutine = StartCoroutine(ThressholdCoroutine());
        }

    }

    public IEnumerator ThressholdCoroutine()
    {
        while (pressed)
        {
            time = Time.time;
            // Example: pressed at 3.0 s, the first frame after 3.5 s starts recording and moves
            // timestamp to that frame's time.
            if (time - timestamp > timeThresshold)
            {
                capturing = true;
                timestamp = Time.time;
                captureCoroutine = StartCoroutine(CaptureCoroutine());
            }
            yield return null;
        }
        yield return null;
    }

    public IEnumerator CaptureCoroutine()
    {
        // Stopping the timer keeps it from starting another recording every half second while the
        // button stays down. Clearing the handle tells OnReleased that this press is no longer a
        // tap.
        StopCoroutine(thressholdCoroutine);
        thressholdCoroutine = null;
        guiManager.Invoke("StartRecordingVideo", 0f);
        while (capturing)
        {
            time = Time.time;

            // Example: 4 s into recording the fill is 4 / 10 = 0.4.
            indicator.fillAmount = (time - timestamp) / videLength;

            // At the ten-second limit the recording stops by itself and the handle is cleared, so
            // a later release does not call StopRecordingVideo again.
            if (time - timestamp > videLength)
            {
                guiManager.Invoke("StopRecordingVideo", 0f);
                capturing = false;
                StopCoroutine(captureCoroutine);
                captureCoroutine = null;
                indicator.fillAmount = 0;
            }

            yield return null;
        }
        yield return null;
    }

    public void OnReleased()
    {
        if (scrollSnap != null)
        {
            if (scrollSnap.maskBtn.locked) return;

            // A live timer handle means the button was released before the half-second threshold,
            // which counts as a tap.
            if (thressholdCoroutine != null)
            {
                StopCoroutine(thressholdCoroutine);
                thressholdCoroutine = null;
                SoundManager.instance.PlaySound("CaptureButton2");
                guiManager.Invoke("CaptureScreenshot", 0f);
            }

            if (captureCoroutine != null)
            {
                StopCoroutine(captureCoroutine);
                captureCoroutine = null;
                guiManager.Invoke("StopRecordingVideo", 0f);
            }

            indicator.fillAmount = 0;
            pressed = false;
        }
        else
        {
            // Same handling as the branch above, without the mask lock check.
            if (thressholdCoroutine != null)
            {
                StopCoroutine(thressholdCoroutine);
                thressholdCoroutine = null;
                SoundManager.instance.PlaySound("CaptureButton2");
                guiManager.Invoke("CaptureScreenshot", 0f);
            }

            if (captureCoroutine != null)
            {
                StopCoroutine(captureCoroutine);
                captureCoroutine = null;
                guiManager.Invoke("StopRecordingVideo", 0f);
            }

            indicator.fillAmount = 0;
            pressed = false;
        }

    }
}
