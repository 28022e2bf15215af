/*
 * Captures the screen either as a still image or, through NatCorder, as an MP4 video, and passes
 * the result to NatShare for saving to the camera roll or sharing. A screenshot runs as a
 * coroutine: callers fill the two GameObject arrays before calling CaptureScreenshot, the objects
 * are toggled for one frame, the screen is read at frame end, and the toggles are undone.
 * Recording starts with StartRecordingVideo and ends with StopRecordingVideo, after which
 * NatCorder reports the file path through a callback. SaveToGallery and Share act on the held
 * image and path, then SaveShareExit clears both.
 */
using NatCorderU.Core;
using NatCorderU.Core.Recorders;
using NatCorderU.Core.Clocks;
using NatShareU;
using System.Collections;
using UnityEngine;

public class CaptureManager : MonoBehaviour
{
    /// <summary>
    /// Both toggle lists are set to null after every screenshot, so they must be assigned again
    /// before each capture that needs them.
    /// </summary>
    [HideInInspector] public GameObject[] gameObjectsToBeDisabledWhileTakingScreenhot;
    [HideInInspector] public GameObject[] gameObjectsToBeEnabledWhileTakingScreenhot;
    [HideInInspector] public Texture2D imageToSave;
    [HideInInspector] public Camera captureCamera;

    private AudioRecorder audioRecorder;
    private CameraRecorder cameraRecorder;
    private IClock clock;
    /// <summary>
    /// Kept apart from imageToSave because SaveShareExit nulls imageToSave; this reference still
    /// lets the old texture be destroyed on the next capture.
    /// </summary>
    private Texture2D lastScreenshot;

    public string recordingPath = string.Empty;

    public void CaptureScreenshot(bool share)
    {
        StartCoroutine(CaptureScreenshotAsynchronously(share));
    }

    private IEnumerator CaptureScreenshotAsynchronously(bool share)
    {
        if (gameObjectsToBeDisabledWhileTakingScreenhot != null && gameObjectsToBeDisabledWhileTakingScreenhot.Length > 0)
        {
            foreach (GameObject g in gameObjectsToBeDisabledWhileTakingScreenhot)
            {
                g.SetActive(false);
            }
        }

        if (gameObjectsToBeEnabledWhileTakingScreenhot != null && gameObjectsToBeEnabledWhileTakingScreenhot.Length > 0)
        {
            foreach (GameObject g in gameObjectsToBeEnabledWhileTakingScreenhot)
            {
                g.SetActive(true);
            }
        }

        // Waiting for the end of the frame lets the toggled objects render before the pixels are
        // read.
        yield return new WaitForEndOfFrame();

        // The previous screenshot has been replaced by this one, so its memory is freed.
        if (lastScreenshot != null) Destroy(lastScreenshot);
        // The texture covers the whole screen at its current size with no mipmaps; ReadPixels
        // copies the rendered frame and Apply uploads it.
        var texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        imageToSave = lastScreenshot = texture;

        if (gameObjectsToBeDisabledWhileTakingScreenhot != null && gameObjectsToBeDisabledWhileTakingScreenhot.Length > 0)
        {
            foreach (GameObject g in gameObjectsToBeDisabledWhileTakingScreenhot)
            {
                g.SetActive(true);
            }
        }

        if (gameObjectsToBeEnabledWhileTakingScreenhot != null && gameObjectsToBeEnabledWhileTakingScreenhot.Length > 0)
        {
            foreach (GameObject g in gameObjectsToBeEnabledWhileTakingScreenhot)
            {
                g.SetActive(false);
            }
        }

        // Share also clears imageToSave and recordingPath, so after a shared capture the new image
        // is held only in lastScreenshot.
        if (share) Share();

        gameObjectsToBeEnabledWhileTakingScreenhot = null;
        gameObjectsToBeDisabledWhileTakingScreenhot = null;
    }

    public void CaptureVideo()
    {
        if (!NatCorder.IsRecording) StartRecordingVideo();
        else Debug.LogWarning("Already recording!");
    }


    public void SaveToGallery()
    {
        if (imageToSave != null)
        {
            NatShare.SaveToCameraRoll(imageToSave, string.Empty);
        }

        // recordingPath is set only by the NatCorder finish callback, so it stays empty until a
        // recording has been stopped and reported.
        if (recordingPath.Length > 0)
        {
            NatShare.SaveToCameraRoll(recordingPath, string.Empty, true);
        }
        else
        {
            Debug.LogWarning("Recording path is empty");
        }

        SaveShareExit();
    }

    public void Share()
    {
        if (imageToSave != null)
        {
            NatShare.Share(imageToSave);
        }

        if (recordingPath.Length > 0)
        {
            NatShare.Share(recordingPath);
        }
        else
        {
            Debug.LogWarning("Recording path is empty");
        }

        SaveShareExit();
    }

    public void SaveShareExit()
    {
        // Clearing both means a repeated SaveToGallery or Share call does nothing until a new
        // capture arrives.
        imageToSave = null;
        recordingPath = string.Empty;
    }

    private void OnShare()
    {
    }

    public void StartRecordingVideo()
    {
        Debug.LogWarning("Started Recording");

        int width = 640;
        float androidWidth = Screen.width;
        float androidHeight = Screen.height;
        float aspect = androidHeight / androidWidth;

        // Example: a 1080 x 1920 portrait screen gives aspect 1.777..., so height = (int)(640 *
        // 1.777...) = 1137.
        int height = (int)(width * aspect);
        int frameRate = 24;

        // systemMemorySize is in megabytes. At or below 1000 the video drops to 480 wide at 20
        // frames per second, for example 480 x 853 on the same screen.
        if (SystemInfo.systemMemorySize <= 1000) // Too heavy
        {
            width = 480;
            height = (int)(width * aspect);
            frameRate = 20;
        }

        var videoFormat = new VideoFormat(width, height, frameRate, 5909759, 3);
        clock = new RealtimeClock();
        var audioFormat = new AudioFormat(AudioSettings.outputSampleRate, (int)AudioSettings.speakerMode); // Fetch the audio config; we'll use the speakerMode as the audio channel count   
        // Recording is started before the recorders are created, and both recorders get the same
        // clock instance. No AudioRecorder is created when the capture camera has no
        // AudioListener.
        NatCorder.StartRecording(Container.MP4, videoFormat, audioFormat, OnFinishedRecordingVideo);
        // Create the recorders
        cameraRecorder = CameraRecorder.Create(captureCamera, videoFormat, clock, false, false);

        if (captureCamera.GetComponent<AudioListener>() != null)
        {
            audioRecorder = AudioRecorder.Create(captureCamera.GetComponent<AudioListener>(), clock);
        }
    }

    public void StopRecordingVideo()
    {
        if (NatCorder.IsRecording)
        {
            // Recorders are disposed before StopRecording; audioRecorder may be null when the
            // camera had no AudioListener.
            cameraRecorder.Dispose();
            if (audioRecorder != null) audioRecorder.Dispose();
            NatCorder.StopRecording();
        }
        else Debug.LogWarning("Not recording!");
    }

    private void OnFinishedRecordingVideo(string path)
    {
        recordingPath = path;
    }
}
