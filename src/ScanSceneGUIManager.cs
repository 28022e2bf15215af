/*
 * Runs the AR scan scene's interface: analytics events, the loading screen and popup after Vuforia
 * starts, the unlock card, the collection counter and the insect control widgets. Configure
 * methods show or hide each control, and presses are forwarded to ScanSceneManager. Photos and
 * videos go through captureManager: capture or record, wait in a coroutine until a result appears,
 * then open a preview panel. From the preview the user saves to the gallery after a storage
 * permission request, or shares. recordedVideo tells save and share which kind of capture is being
 * previewed.
 */
using System.Collections;
using DeadMosquito.AndroidGoodies;
using UnityEngine;
using UnityEngine.UI;

public class ScanSceneGUIManager : GUIManager
{
    public Text topText;
    public GameObject unlockPrefab;
    public GameObject panelLoading;
    public GameObject scannerUI;
    public GameObject popup;
    public GameObject panelScanner;

    public ScanSceneManager scanSceneManager;
    [Header("Controls")]
    public Slider sliderScale;
    /// <summary>
    /// Slider value when the last plus or minus sound played; a new sound needs a move of more than
    /// 0.3 away from it.
    /// </summary>
    private float prevScale;
    public Button buttonSpecialMove;
    public Button buttonSlowMotion;
    public Sprite spriteSlowMotionActive;
    public Sprite spriteSlowMotionDefault;
    public GameObject joystick;
    public Button buttonFaceMask;
    public Button buttonReset;

    public GameObject panelExplanation;

    // Capture Screenshot
    public GameObject[] gameObjectsToBeEnabledWhileTakingScreenhotPhoto;
    public GameObject[] gameObjectsToBeDisabledWhileTakingScreenhotPhoto;
    [SerializeField]
    private Camera captureCamera;
    private Texture2D imageToSave;
    /// <summary>
    /// Set to true when a video recording stops and to false when a photo is taken; save and share
    /// branch on it.
    /// </summary>
    private bool recordedVideo;

    [Header("Preview")]
    [SerializeField]
    private GameObject panelPreview;
    // VIDEO
    [Header("Video")]
    [SerializeField]
    private GameObject panelPreviewVideo;
    [SerializeField]
    private UnityEngine.Video.VideoPlayer videoPlayer;
    [SerializeField]
    private GameObject videoPlayerGO;

    //PHOTO
    [Header("Photo")]
    [SerializeField]
    private Image panelPreviewImage;
    [SerializeField]
    private GameObject panelSaveNotification;

    void Start()
    {
        Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "augmented_reality_started", null, -1);
        // register for Vuforia Started callback

        Vuforia.VuforiaARController.Instance.RegisterVuforiaStartedCallback(VuforiaStarted);

        //photo and video managers need to know which gameobjects
        captureManager.captureCamera = captureCamera;
        // The capture manager gets this scene's camera and the object lists to toggle, so photos
        // and recordings use this scene's setup.
        captureManager.gameObjectsToBeEnabledWhileTakingScreenhot = gameObjectsToBeEnabledWhileTakingScreenhotPhoto;
        captureManager.gameObjectsToBeDisabledWhileTakingScreenhot = gameObjectsToBeDisabledWhileTakingScreenhotPhoto;

        //adding listeners
        sliderScale.onValueChanged.AddListener(delegate { sliderScaleValueChanged(); });
        // The button's sprite also serves as its on/off state in buttonPressedSlowMotion, so it
        // must start at the default sprite.
        buttonSlowMotion.image.sprite = spriteSlowMotionDefault;

        // First baseline for the plus/minus sound thresholds.
        prevScale = sliderScale.value;

        MusicManager.instance.PlayMusic("ARMode");

        // The explanation panel appears until the user closes it, which stores a flag in
        // PlayerPrefs.
        panelExplanation.SetActive(!gameManager.CheckIfUserHasBeenShownARButtonExplanations());
    }

    private void OnDestroy()
    {
        // unregister from Vuforia Start callback
        Vuforia.VuforiaARController.Instance.UnregisterVuforiaStartedCallback(VuforiaStarted);

        // remove all listeners created for sliders
        sliderScale.onValueChanged.RemoveAllListeners();

        // Stops the music that Start began.
        MusicManager.instance.StopMusic("ARMode");
    }

    public void Update()
    {
        if (topText != null)
        {
            // Shows the unlocked insect count over the number of cards in the database.
            topText.text = "Gespaard: " + gameManager.insectCountTotal + "/" + gameManager.db.cards.Count;
        }
    }

    private void VuforiaStarted()
    {
        // Starting the coroutine by name uses the string overload, which passes 1 second as its
        // single argument. The loading screen goes 1 second after Vuforia starts, and the popup 1
        // second after that.
        StartCoroutine("DestroyLoadingScreen", 1f);
    }
    private IEnumerator DestroyLoadingScreen(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // The parameterless overload does the actual removal; this coroutine only supplies the
        // delay.
        DestroyLoadingScreen();
        StartCoroutine("ShowPopup", 1f);
    }

    private IEnumerator ShowPopup(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        popup.SetActive(true);
    }

    public void showInsectUnlockAnimation(Insect insect)
    {
        // The card is parented to this object and destroyed after 3 seconds.
        GameObject unlockCollectioCard = Instantiate(unlockPrefab, this.transform);
        UnlockHandler unlockHandler = unlockCollectioCard.GetComponent<UnlockHandler>();
        unlockHandler.SetInsectAndStart(insect);
        SoundManager.instance.PlaySound("CollectPlaatje");

        Destroy(unlockCollectioCard, 3f);
    }

    public void sliderScaleConfigure(bool enabled, float minValue, float value, float maxValue)
    {
        // With no slider assigned, configuring does nothing.
        if (sliderScale == null) return;

        if (enabled)
        {
            sliderScale.gameObject.SetActive(true);
            // Min and max are set before value so the value is not clamped to the previous range.
            sliderScale.minValue = minValue;
            sliderScale.maxValue = maxValue;
            sliderScale.value = value;

            // Moves the baseline for the plus/minus sounds to the configured value.
            prevScale = sliderScale.value;
        }
        else
        {
            sliderScale.gameObject.SetActive(false);
        }
    }
    private void sliderScaleValueChanged()
    {
        // With prevScale 1.0, moving to 1.35 plays ARPlus and moves the baseline to 1.35, while
        // 1.2 plays nothing. The insect is rescaled on every change either way.
        if (prevScale + 0.3f < sliderScale.value)
        {
            SoundManager.instance.PlaySound("ARPlus");
            prevScale = sliderScale.value;
        }
        else if (prevScale - 0.3f > sliderScale.value)
        {
            SoundManager.instance.PlaySound("ARMinus");
            prevScale = sliderScale.value;
        }

        scanSceneManager.InsectChangeScale(sliderScale.value);
    }

    public void buttonSpecialMoveConfigure(bool enabled)
    {
        if (buttonSpecialMove != null)
        {
            buttonSpecialMove.gameObject.SetActive(enabled);
        }
    }
    public void buttonPressedSpecialMove()
    {
        Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "button_pressed_special_move", scanSceneManager.GetActiveInsectID(), -1);
        scanSceneManager.InsectTriggerSpecialMoveAnimation();
        SoundManager.instance.PlaySound("PlayAnimation");
    }

    public void buttonSlowMotionConfigure(bool enabled)
    {
        if (buttonSlowMotion != null)
        {
            buttonSlowMotion.gameObject.SetActive(enabled);
            if (!enabled)
            {
                // Hiding the button forces normal speed and the default sprite, so the next insect
                // does not start in slow motion.
                scanSceneManager.InsectToggleSlowdown(true);
                buttonSlowMotion.image.sprite = spriteSlowMotionDefault;
            }
        }
    }
    public void buttonPressedSlowMotion()
    {
        // false means toggle; the sprite is then flipped to show the new state.
        scanSceneManager.InsectToggleSlowdown(false);
        if (buttonSlowMotion.image.sprite == spriteSlowMotionDefault)
        {
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "button_pressed_slowmo_enable", scanSceneManager.GetActiveInsectID(), -1);
            buttonSlowMotion.image.sprite = spriteSlowMotionActive;
            SoundManager.instance.PlaySound("SlowDownButtonDown");
        }
        else
        {
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "button_pressed_slowmo_disable", scanSceneManager.GetActiveInsectID(), -1);
            buttonSlowMotion.image.sprite = spriteSlowMotionDefault;
            SoundManager.instance.PlaySound("SlowDownButtonUp");
        }
    }

    public void buttonJoystickConfigure(bool enabled)
    {
        if (joystick != null)
        {
            joystick.SetActive(enabled);
        }
    }

    public void buttonFaceMaskConfigure(bool enabled)
    {
        if (buttonFaceMask != null)
        {
            buttonFaceMask.gameObject.SetActive(enabled);
        }
    }
    public void buttonPressedFaceMask()
    {
        Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "button_pressed_face_mask", scanSceneManager.GetActiveInsectID(), -1);
        GoToMaskScene();
    }

    public void buttonResetConfigure(bool enabled)
    {
        if (buttonReset != null)
        {
            buttonReset.gameObject.SetActive(enabled);
        }
    }
    public void buttonPressedReset()
    {
        scanSceneManager.InsectReset();
    }

    public void buttonPressedCloseExplanation()
    {
        // PlayerPrefs keeps the value across sessions.
        PlayerPrefs.SetInt(GameManager.PLAYERPREFS_KEY_USERHASBEENSHOWNARBUTTONEXPLANATIONS, 1);
        panelExplanation.SetActive(false);
    }

    public void PanelScreenshotPreviewEnable(Texture2D image)
    {
        // The sprite rectangle spans Screen.width by Screen.height from the origin, so the texture
        // must be at least screen-sized or Sprite.Create rejects the rectangle.
        Sprite sprite = Sprite.Create(
            image,
            new Rect(0f,
                0f,
                Screen.width,
                Screen.height),
            new Vector2(0.5f, 0.5f));

        // Setup Preview
        panelPreview.SetActive(true);
        panelPreviewImage.sprite = sprite;
        panelPreviewImage.gameObject.SetActive(true);
        panelPreviewVideo.SetActive(false);
    }
    public void PanelPreviewDisable()
    {
        panelPreview.SetActive(false);

        captureManager.SaveShareExit();
        videoPlayerGO.SetActive(false);
        videoPlayer.GetComponent<StreamVideo>().StopVideo();
        videoPlayer.Stop();
    }

    public void CaptureScreenshot()
    {
        recordedVideo = false;
        Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "record_picture", scanSceneManager.GetActiveInsectID(), -1);
        StartCoroutine(CaptureScreenshotAsynchronously());
    }

    private IEnumerator CaptureScreenshotAsynchronously()
    {
        // Cleared first, so the wait below detects the new image instead of an earlier one.
        captureManager.imageToSave = null;
        captureManager.CaptureScreenshot(false);

        // Checked every frame until the capture manager publishes a texture.
        yield return new WaitUntil(() => captureManager.imageToSave != null);
        imageToSave = captureManager.imageToSave;

        PanelScreenshotPreviewEnable(imageToSave);
    }

    public void StartRecordingVideo()
    {
        // systemMemorySize is in megabytes: devices reporting 1000 MB or less, or where recording
        // is not allowed, take a photo instead.
        if ((SystemInfo.systemMemorySize <= 1000) || !gameManager.recordingAllowed)
        {
            CaptureScreenshot();
        }
        else
        {
            // The low-memory callback ends the recording early; it is removed again when the
            // recording stops.
            Application.lowMemory += OnLowMemory;
            captureManager.StartRecordingVideo();
        }
    }
    public void StopRecordingVideo()
    {
        recordedVideo = true;

        Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "record_video", scanSceneManager.GetActiveInsectID(), -1);
        StartCoroutine(StopRecordingVideoAsynchroniously());
    }

    void OnLowMemory()
    {
        // Unsubscribes before stopping, so repeated low-memory events stop the recording only
        // once.
        Application.lowMemory -= OnLowMemory;
        StopRecordingVideo();
    }

    private IEnumerator StopRecordingVideoAsynchroniously()
    {
        Application.lowMemory -= OnLowMemory; // check here because of coroutine could be passed by lowmemory on low memory = 512
        captureManager.StopRecordingVideo();

        yield return new WaitUntil(() => captureManager.recordingPath != string.Empty);

        videoPlayer.url = "file://" + captureManager.recordingPath;
        videoPlayerGO.SetActive(true);
        videoPlayer.GetComponent<StreamVideo>().PlayVideo();

        // The preview panel opens only once the video player has prepared the file.
        yield return new WaitUntil(() => videoPlayer.isPrepared);

        panelPreviewImage.gameObject.SetActive(false);

        // Setup Preview
        panelPreview.SetActive(true);
    }

    public void SaveToGallery()
    {
        string[] permissions = { "android.permission.WRITE_EXTERNAL_STORAGE" };
        // The callback checks each returned result, and ExecuteSave runs only for a granted
        // storage permission.
        AGPermissions.RequestPermissions(permissions, results =>
        {
            foreach (var result in results)
            {
                if (result.Permission == "android.permission.WRITE_EXTERNAL_STORAGE" && result.Status == AGPermissions.PermissionStatus.Granted)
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

    private void ExecuteSave()
    {
        if (recordedVideo)
        {
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "record_video_save", null, -1);
        }
        else
        {
            // Only photos hand the previewed texture to the capture manager; for videos no texture
            // is passed.
            captureManager.imageToSave = imageToSave;
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "record_picture_save", null, -1);
        }

        panelSaveNotification.SetActive(false);
        // Turning the notification off and then on makes it enter its enabled state again, even if
        // it was already showing.
        panelSaveNotification.SetActive(true);
        SoundManager.instance.PlaySound("Popup");
        captureManager.SaveToGallery();
    }
    public void Share()
    {
        if (recordedVideo)
        {
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "record_video_share", null, -1);
        }
        else
        {
            captureManager.imageToSave = imageToSave;
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "record_picture_share", null, -1);
        }
        captureManager.Share();
        // Sharing also closes the preview, which calls SaveShareExit and stops the video player.
        PanelPreviewDisable();
    }

    public void GoToPreviousScene()
    {
        // Any previous scene other than MainScene returns to the insect lab.
        if (gameManager.previousScene == "MainScene")
        {
            GoToMainScene();
        }
        else
        {
            GoToInsectlabScene();
        }
    }
}
