/*
 * Runs the mask camera scene's UI. On start it unlocks mask buttons from the saved mask records,
 * shows the event insect total and starts the music. A still capture clears captureManager's
 * imageToSave and waits for a new one. A video capture starts recording, then stops it and waits
 * for a recording path. Either result opens a preview panel, where the user saves to the gallery,
 * shares or, when coming from the profile scene, stores the still as the profile picture.
 * previousScene chooses the preview panel, the show/hide lists and the target of Back, while
 * recordedVideo chooses which save and share events are sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DeadMosquito.AndroidGoodies;
using Strobotnik.GUA.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class MaskSceneGUIManager : GUIManager
{
    [SerializeField]
    GameObject panelPreview;

    [SerializeField]
    Image panelPreviewImage;

    [SerializeField]
    GameObject panelPreviewVideo;

    [SerializeField]
    Image panelPreviewProfileImage;

    [SerializeField]
    GameObject panelPreviewProfile;

    [SerializeField]
    GameObject panelSaveNotification;

    public GameObject maskSelection;
    public GameObject captureButton;
    public GameObject beeOverlay;
    public Text beeCount;
    public MaskSceneScroll iconScroll;

    [SerializeField]
    VideoPlayer videoPlayer;

    [SerializeField]
    GameObject videoPlayerGO;

    public GameObject butterflyMaskLock;
    public GameObject beeMaskLock;
    public GameObject ladybugMaskLock;
    public GameObject eventMaskLock;

    public GameObject[] gameObjectsToBeEnabledWhileTakingScreenhotPhoto;
    public GameObject[] gameObjectsToBeDisabledWhileTakingScreenhotPhoto;
    public GameObject[] gameObjectsToBeEnabledWhileTakingScreenhotProfile;
    public GameObject[] gameObjectsToBeDisabledWhileTakingScreenhotProfile;

    [SerializeField]
    Camera captureCamera;

    Texture2D imageToSave;
    bool recordedVideo;

    void Start()
    {
        captureManager.captureCamera = captureCamera;

        // Each mask record with its unlocked flag set unlocks its matching button, and names with
        // no case are skipped.
        foreach (Mask mask in gameManager.db.masks)
        {
            switch (mask.name)
            {
                case GameManager.Masks.Bee:
                    if (mask.unlocked)
                    {
                        beeMaskLock.GetComponent<MaskButton>().Unlock();
                    }
                    break;
                case GameManager.Masks.Beetle:
                    if (mask.unlocked)
                    {
                        butterflyMaskLock.GetComponent<MaskButton>().Unlock();
                    }
                    break;
                case GameManager.Masks.Ladybug:
                    if (mask.unlocked)
                    {
                        ladybugMaskLock.GetComponent<MaskButton>().Unlock();
                    }
                    break;
                case GameManager.Masks.Event:
                    if (mask.unlocked)
                    {
                        eventMaskLock.GetComponent<MaskButton>().Unlock();
                    }
                    break;
            }
            // Only counts flagged duringEvent are summed. For example, event counts holding
            // insects of 3 and 4, plus another holding 5, show "12", and counts outside the event
            // add nothing.
            int totalInsects = 0;
            foreach (BeeCount count in gameManager.db.beeCounts)
            {
                if (count.duringEvent)
                {
                    foreach (Insect i in count.insects)
                    {
                        totalInsects += i.count;
                    }
                }
            }
            beeCount.text = totalInsects.ToString();
        }

        // Removes the loading screen after a 1 second delay, then plays the camera-open sound.
        StartCoroutine("DestroyLoadingScreen", 1f);

        PlayMusicMain();
        PlaySoundMainAmbience();
    }

    IEnumerator DestroyLoadingScreen(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        DestroyLoadingScreen();
        SoundManager.instance.PlaySound("CameraOpen");
    }

    public void GoBack()
    {
        if(gameManager.previousScene == "ProfileScene")
        {
            GoToProfileScene();
        }
        else if(gameManager.previousScene == "BeeCountScene")
        {
            GoToBeeCountScene();
        }
        else
        {
            // Only this route stops the main music and ambience, because the profile and count
            // scenes keep them playing.
            GoToScanScene();
            StopMusicMain();
            StopSoundMainAmbience();
        }
    }

    public void PanelScreenshotPreviewEnable(Texture2D image)
    {
        // The rect starts at the origin and spans the full screen size, so the image must be at
        // least Screen.width by Screen.height. The pivot is the centre.
        Sprite sprite = Sprite.Create(image, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));
        if(gameManager.previousScene == "ProfileScene")
        {
            panelPreviewProfile.SetActive(true);
            panelPreviewProfileImage.sprite = sprite;
        }
        else
        {
            panelPreview.SetActive(true);
            panelPreviewImage.sprite = sprite;
            // Shows the image again and hides the video panel, because a previous video preview
            // leaves the image hidden.
            panelPreviewImage.gameObject.SetActive(true);
            panelPreviewVideo.SetActive(false);
        }

    }

    public void PanelPreviewDisable()
    {
        panelPreviewProfile.SetActive(false);
        panelPreview.SetActive(false);
        // Closes both preview panels and lets captureManager end its save/share session, then
        // stops the preview video.
        captureManager.SaveShareExit();
        videoPlayerGO.SetActive(false);
        videoPlayer.GetComponent<StreamVideo>().StopVideo();
        videoPlayer.Stop();
        SoundManager.instance.PlaySound("CameraOpenButton");

    }

    public void CaptureScreenshot()
    {
        // Resetting the flag makes a later save or share report a picture event rather than a
        // video event.
        recordedVideo = false;
        if (gameManager.previousScene == "ProfileScene")
        {
            // Profile captures use their own lists of objects to show and hide while the
            // screenshot is taken.
            captureManager.gameObjectsToBeEnabledWhileTakingScreenhot = gameObjectsToBeEnabledWhileTakingScreenhotProfile;
            captureManager.gameObjectsToBeDisabledWhileTakingScreenhot = gameObjectsToBeDisabledWhileTakingScreenhotProfile;
        }
        else
        {
            captureManager.gameObjectsToBeEnabledWhileTakingScreenhot = gameObjectsToBeEnabledWhileTakingScreenhotPhoto;
            captureManager.gameObjectsToBeDisabledWhileTakingScreenhot = gameObjectsToBeDisabledWhileTakingScreenhotPhoto;
        }
        StartCoroutine(CaptureScreenshotAsynchronously());
    }

    IEnumerator CaptureScreenshotAsynchronously()
    {
        if (gameManager.previousScene != "ProfileScene")
        {
            gua.sendEventHit("masks", "record_picture", "mask_" + iconScroll.selectedMask.ToString());    
        }
        // Clearing the field first makes the wait below hold until this capture delivers a new
        // texture, rather than returning at once with an older one.
        captureManager.imageToSave = null;
        captureManager.CaptureScreenshot(false);
        yield return new WaitUntil(() => captureManager.imageToSave != null);
        imageToSave = captureManager.imageToSave;
        PanelScreenshotPreviewEnable(imageToSave);
    }

    public void SaveProfileImage()
    {
        // Clears the cached sprite so that ProfileSceneGUIManager loads the newly written file
        // instead of showing the old cached picture.
        gameManager.CacheProfilePicture(null);

        if (!gameManager.CheckPlayerHasBeenOnboarded())
        {
            gua.sendEventHit("profile", "initial_flow_picture_selected", string.Empty);
        }
        else
        {
            gua.sendEventHit("profile", "later_flow_picture_selected", string.Empty);
        }
            

        // Requires a completed still capture. The PNG is written to the fixed path whose existence
        // ProfileSceneGUIManager checks to decide whether a profile picture exists.
        var bytes = imageToSave.EncodeToPNG();

        var profileImagePath = Application.persistentDataPath + "/profileImage.png";

        File.WriteAllBytes(profileImagePath, bytes);

        // A first profile sets the PlayerPrefs flag and moves on to the main scene, while an
        // existing profile returns to the profile scene.
        if (!gameManager.CheckPlayerHasProfile())
        {
            PlayerPrefs.SetInt(GameManager.PLAYERPREFS_KEY_USERHASPROFILE, 1);
            GoToMainScene();
        }
        else
        {
            GoToProfileScene();
        }
    }

    public void StartRecordingVideo()
    {
        // When recording is not allowed, the record button takes a still picture instead.
        if(!gameManager.recordingAllowed)
        {
            CaptureScreenshot();
        }
        else
        {
            gua.sendEventHit("masks", "record_video", "mask_" + iconScroll.selectedMask.ToString());
            // The subscription stops recording on a low-memory warning. OnLowMemory and the stop
            // coroutine both unsubscribe, and removing an absent handler does nothing, so the
            // double removal is harmless.
            Application.lowMemory += OnLowMemory;
            captureManager.StartRecordingVideo();
        }

    }

    public void StopRecordingVideo()
    {        
        // The flag is set before stopping so that save and share report video events.
        recordedVideo = true;
        StartCoroutine(StopRecordingVideoAsynchroniously());
    }

    void OnLowMemory()
    {
        Application.lowMemory -= OnLowMemory;
        StopRecordingVideo();
    }

    IEnumerator StopRecordingVideoAsynchroniously()
    {
        Application.lowMemory -= OnLowMemory;
        captureManager.StopRecordingVideo();

        yield return new WaitUntil(() => captureManager.recordingPath != string.Empty);
        
        videoPlayer.url = "file://" + captureManager.recordingPath;
        videoPlayerGO.SetActive(true);
        videoPlayer.GetComponent<StreamVideo>().PlayVideo();

        // The preview panel opens only after the video is prepared, with the still image hidden so
        // only the video shows.
        yield return new WaitUntil (() => videoPlayer.isPrepared == true);
        panelPreviewImage.gameObject.SetActive(false);
        panelPreview.SetActive(true);
    }

    public void SaveToGallery()
    {
        // Saves at once if write storage permission is held. Otherwise it requests that
        // permission, and in the callback only a granted result for it triggers the save, while
        // any other result is logged.
        if (AGPermissions.IsPermissionGranted(AGPermissions.WRITE_EXTERNAL_STORAGE))
        {
            ExecuteSave();
        }
        else
        {
            AGPermissions.RequestPermissions(
                new[] { AGPermissions.WRITE_EXTERNAL_STORAGE },
                results =>
                {
                    foreach (var result in results)
                    {
                        if (result.Permission == AGPermissions.WRITE_EXTERNAL_STORAGE &&
                            result.Status == AGPermissions.PermissionStatus.Granted)
                        {
                            ExecuteSave();
                        }
                        else
                        {
                            Debug.Log("Declined permission");
                        }
                    }
                });
        }

    }

    void ExecuteSave()
    {
        if (recordedVideo)
        {
             gua.sendEventHit("masks", "record_video_save", null);
        }
        else
        {
            gua.sendEventHit("masks", "record_picture_save", null);
        }

        // Turning the notification off and then on re-enables it, and so re-runs its enable
        // behaviour, even when it is still active from an earlier save.
        panelSaveNotification.SetActive(false);
        panelSaveNotification.SetActive(true);
        captureManager.SaveToGallery();
    }

    public void Share()
    {
       if (recordedVideo)
       {
           gua.sendEventHit("masks", "record_video_share", null);
        }
        else
        {
           gua.sendEventHit("masks", "record_picture_share", null);

        }

		// Shares first, then closes the preview, which ends the capture session through
		// SaveShareExit.
		captureManager.Share();
        PanelPreviewDisable();
    }
}
