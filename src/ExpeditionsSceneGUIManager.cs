/*
 * Runs the expedition screen: choosing an expedition, playing its intro video, and keeping a log
 * of the insects spotted on it. Start either leaves onboarding up or skips straight to selection.
 * OpenExpedition sets currentExpedition and currentExpeditionNumber, and the tips, log, saving and
 * sharing methods all read them, so it has to run before any of those. Adding an insect goes
 * AddInsect, then a photo step (TakePicture, ChoosePictureFromAlbum or SkipPicture), then
 * SetInsectName, the count buttons, and SaveInsect, which writes through gameManager and rebuilds
 * the log. Deleting goes from a log row through ShowDeletePopup to DeleteInsectLog.
 */
using Analytics = Strobotnik.GUA.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ExpeditionsSceneGUIManager : GUIManager {

    /// <summary>
    /// One tips prefab per expedition, indexed by the same number as db.expeditions.
    /// expeditionBackgrounds, ExpeditionIntroClips and expeditionDangerous use the same index, so
    /// each list needs an entry for every expedition that can be opened.
    /// </summary>
    public List<GameObject> expeditionTips = new List<GameObject>();
    public List<Sprite> expeditionBackgrounds = new List<Sprite>();
    public GameObject OnboardingPanel;
    public GameObject ExpeditionSelectionPanel;
    public Text expeditionsInProgress;
    public StreamVideo videoPlayer;

    /// <summary>
    /// Set by OpenExpedition. SaveInsect, UpdateLog, DeleteInsectLog and ShareLogbook dereference
    /// it, so they throw a null reference if they run first.
    /// </summary>
    private Expedition currentExpedition;
    private int currentExpeditionNumber;

    [Header("Tips")]
    public GameObject TipsPanel;
    public GameObject TipsScrollContent;
    public GameObject TipsScrollView;

    [Header("Add insect")]
    public GameObject AddInsectPanel;

    [Header("Name insect")]
    public GameObject NameInsectPanel;
    public Image InsectImage;
    public InputField insectNameInputField;

    [Header("Count insect")]
    public GameObject CountInsectPanel;
    public Text InsectCount;

    [Header("Expedition Intro")]
    public GameObject ExpeditionIntroPanel;
    public RawImage ExpeditionIntroVideoTexture;
    public UnityEngine.Video.VideoClip[] ExpeditionIntroClips;

    [Header("Expedition Log")]
    public GameObject ExpeditionLogPanel;
    public GameObject ExpeditionInsectLog;
    public GameObject ScrollContent;
    public bool[] expeditionDangerous;
    public Image expeditionBackground;
    public Text expeditionName;
    public Text leftCount;
    public Text rightCount;
    public GameObject inSectLogPrefab;
    public GameObject deletePopup;
    public GameObject dangerousPopup;
    public GameObject scrollView;
    public GameObject emptyMessage;
    public GameObject blur;

    System.Globalization.CultureInfo myCIclone;

    /// <summary>
    /// Id chosen in ShowDeletePopup, kept until DeleteInsectLog acts on it.
    /// </summary>
    private string insectToBeDeleted;
    /// <summary>
    /// Photo for the insect being added; when it is null, SaveInsect writes no file and leaves
    /// imgPath unset.
    /// </summary>
    private Texture2D currentInsectTexture;
    /// <summary>
    /// The sprite InsectImage shows at Start, put back by SkipPicture.
    /// </summary>
    private Sprite defaultInsectSprite;

    [Header("Sharing")]
    public GameObject SharingPanel;
    public Text SharingInsectCount;
    public Text SharingCategoriesCount;

    /// <summary>
    /// Animator on scrollView, switched off for good once any expedition is opened.
    /// </summary>
    private Animator firstTimeAnimator;

    // Start is called before the first frame update
    void Start() {
        // Counters are refreshed first so the text uses current numbers, e.g. "Gedaan: 2/5" for
        // two expeditions in progress out of five.
        gameManager.UpdateCounters();
        expeditionsInProgress.text = "Gedaan: " + gameManager.expeditionsInProgress + "/" + gameManager.db.expeditions.Count;
        defaultInsectSprite = InsectImage.sprite;
        firstTimeAnimator = scrollView.GetComponent<Animator>();

        // Once ContinueFromOnboarding has marked Expeditions_Intro as shown, later visits go
        // straight to selection; until then onboarding stays up with its music.
        if (gameManager.CheckIfVideoIsShownBefore("Expeditions_Intro")) {
            ContinueFromOnboarding();
        } else {
            PlayMusicFreek();
        }
    }

    private void OnDestroy() {
        // Stops the menu ambience when the scene is left.
        SoundManager.instance.StopSound("SafariMenuAmbience");
    }

    public void ContinueFromOnboarding() {
        ExpeditionSelectionPanel.SetActive(true);
        OnboardingPanel.SetActive(false);

        // The same player is reused by OpenExpedition for intro clips, so onboarding playback is
        // stopped and the intro RawImage handed over here.
        videoPlayer.StopVideo();

        videoPlayer.SetRawImage(ExpeditionIntroVideoTexture);

        // Persisted through gameManager, so the onboarding check in Start passes on the next
        // visit.
        gameManager.UpdateVideoShownStatus("Expeditions_Intro", true);

        StopMusicFreek();
        PlayMusicMain();
        StopSoundMainAmbience();
        SoundManager.instance.PlaySound("SafariMenuAmbience");
    }

    public void OpenSeletionPanel() {
        // Turns off the blur that ContinueFromIntroduction switched on.
        blur.SetActive(false);
        ExpeditionLogPanel.SetActive(false);
        ExpeditionSelectionPanel.SetActive(true);
        PlayMusicMain();
        // OpenExpedition stopped the ambience; stopping before playing restarts it from a stopped
        // state.
        SoundManager.instance.StopSound("SafariMenuAmbience");
        SoundManager.instance.PlaySound("SafariMenuAmbience");
    }

    public void OpenTipsPanel() {
        // The log is hidden while tips show; CloseTipsPanel brings it back.
        ExpeditionLogPanel.SetActive(false);
        // Clear scrollview
        foreach (Transform child in TipsScrollContent.transform) {
            // Removes the previous expedition's tips so only one set is shown; Unity defers
            // Destroy to the end of the frame.
            Destroy(child.gameObject);
        }

        // Instantiate new GameObject
        GameObject tipsCollection = Instantiate(expeditionTips[currentExpeditionNumber]);

        // Adjust height of new prefab
        TipsScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(TipsScrollContent.GetComponent<RectTransform>().sizeDelta.x, tipsCollection.GetComponent<RectTransform>().rect.height);

        // Add new GameObject to scrollview
        tipsCollection.transform.SetParent(TipsScrollContent.transform, false);

        // The content height was matched to the new prefab's rect above, so the scroll range fits
        // this expedition's tips; SetParent with false keeps the prefab's local layout.
        TipsPanel.SetActive(true);
        SoundManager.instance.PlaySound("InfoButton");
    }

    public void CloseTipsPanel() {
        ExpeditionLogPanel.SetActive(true);
        TipsPanel.SetActive(false);
        // In ScrollRect's normalized range 1 is the top, so the next opening starts at the first
        // tip.
        TipsScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }
    
    public void ShareLogbook() {
        // Labels are one-based, so expedition id 0 is reported as safari_1.
        Analytics.gua.sendEventHit("safari", "safari_shared", "safari_" + (currentExpedition.id + 1), -1);
        GameObject[] objs = { SharingPanel };
        // SharingPanel is the only object passed to the capture manager before the screenshot is
        // taken.
        captureManager.gameObjectsToBeEnabledWhileTakingScreenhot = objs;
        captureManager.CaptureScreenshot(true);
    }

    public void ChoosePictureFromAlbum() {
        SoundManager.instance.PlaySound("ContinueButtonGaNaar");
        // The callback runs later; a null path means nothing was picked, and nothing changes.
        NativeGallery.GetImageFromGallery((path) => {
            if (path != null) {
                // Create Texture2D from the captured image
                currentInsectTexture = NativeGallery.LoadImageAtPath(path, 1024, false, true, false);
                // A failed load returns before the panels switch and leaves currentInsectTexture
                // null, so SaveInsect would store no image.
                if (currentInsectTexture == null) {
                    Debug.Log("Couldn't load texture from " + path);
                    return;
                }
                AddInsectPanel.SetActive(false);
                NameInsectPanel.SetActive(true);

                // The square has the shorter edge and is centred. Example: 800x600 gives a 600x600
                // rect at x 100.
                int size = currentInsectTexture.width;
                int height = currentInsectTexture.width;

                // Only a landscape image switches to its height; portrait and square images keep
                // the width, which is their shorter side.
                if (currentInsectTexture.width > currentInsectTexture.height) {
                    size = currentInsectTexture.height;
                    height = currentInsectTexture.height;
                }

                // Portrait example: 600x800 gives a 600x600 rect at y 100.
                InsectImage.sprite = Sprite.Create(currentInsectTexture, new Rect((currentInsectTexture.width - size) / 2, (currentInsectTexture.height - size) / 2, size, height), new Vector2(.5f, .5f));
            }
        }, "Kies een foto", "image/*");
    }

    public void SkipPicture() {
        InsectImage.sprite = defaultInsectSprite;
        currentInsectTexture = null;
        AddInsectPanel.SetActive(false);
        NameInsectPanel.SetActive(true);
    }

    public void TakePicture() {
        SoundManager.instance.PlaySound("CameraOpen");
        Debug.Log("Camera is busy: " + NativeCamera.IsCameraBusy());

        // The permission result comes back at once; the callback runs later with a null path if no
        // picture was taken.
        NativeCamera.Permission result = NativeCamera.TakePicture((path) => {
            Debug.Log("Image path: " + path);

            if (path != null) {
                // Here the panels switch before the load check, so a failed load keeps the earlier
                // currentInsectTexture and sprite.
                AddInsectPanel.SetActive(false);
                NameInsectPanel.SetActive(true);
                // Create Texture2D from the captured image
                Texture2D texture = NativeCamera.LoadImageAtPath(path, 1024, false, true, false);
                if (texture == null) {
                    Debug.Log("Couldn't load texture from " + path);
                    return;
                }
                currentInsectTexture = texture;

                int size = currentInsectTexture.width;
                int height = currentInsectTexture.width;

                if (currentInsectTexture.width > currentInsectTexture.height) {
                    size = currentInsectTexture.height;
                    height = currentInsectTexture.height;
                }

                // size and height always hold the same value, so y is 0 and the square of the
                // shorter side starts at the lower-left corner; 800x600 gives a 600x600 rect at x
                // 0.
                InsectImage.sprite = Sprite.Create(currentInsectTexture, new Rect(0, ( height - size ) / 2, size, height), new Vector2(.5f, .5f));

                SoundManager.instance.PlaySound("CaptureButton1");
            }
        });
        Debug.Log("Permission result: " + result);
    }

    public void AddInsectCount() {
        // The label itself is the counter and is parsed on each press; SaveInsect resets it to 1.
        int intValue = int.Parse(InsectCount.text);
        intValue++;
        InsectCount.text = intValue.ToString();
        SoundManager.instance.PlaySound("PlusAndMinusCount");
    }

    public void SubtractInsectCount() {
        int intValue = int.Parse(InsectCount.text);
        // The count stops at 1, so these buttons never take it below one.
        if (intValue > 1) {
            intValue--;
        }
        InsectCount.text = intValue.ToString();
        SoundManager.instance.PlaySound("PlusAndMinusCount");
    }

    public void SaveInsect() {
        // Sent only for an expedition's first insect, because inProgress is set to true further
        // down.
        if (!currentExpedition.inProgress) {
            Analytics.gua.sendEventHit("safari", "safari_started", "safari_" + (currentExpedition.id + 1), -1);
        }

        Insect newInsect = new Insect();
        newInsect.name = insectNameInputField.text;
        newInsect.count = int.Parse(InsectCount.text);
        newInsect.category = newInsect.name;
        // Example: 5 March at 14:07 gives "5 maart; 14:07". The month name comes from
        // GameManager's Dutch list, and the hour is not zero-padded, so 9:05 stays "9:05".
        newInsect.timestamp = DateTime.Now.Day + " " + DateTime.Now.ToString("MMMM", gameManager.CustomLanguage) + "; " + DateTime.Now.Hour + ":" + DateTime.Now.ToString("mm");
        // Joins name, count, timestamp and the current millisecond, e.g. "Bij35 maart; 14:07412".
        // ShowDeletePopup and DeleteInsectLog match entries on this id.
        newInsect.id = newInsect.name + newInsect.count + newInsect.timestamp + DateTime.Now.Millisecond;

        // Safe texture to the device and save the file path to the insect
        if (currentInsectTexture != null) {
            byte[] bytes = currentInsectTexture.EncodeToPNG();
            // The name is split on characters not allowed in file names and rejoined with
            // underscores, then "-" and the millisecond are added: "a/b" gives a_b-412.png in
            // persistentDataPath.
            var dirPath = Application.persistentDataPath + "/" + string.Join("_", newInsect.name.Split(System.IO.Path.GetInvalidFileNameChars())) + "-" + DateTime.Now.Millisecond + ".png";
            // Written synchronously before the insect is stored, so imgPath points at a file that
            // already exists.
            System.IO.File.WriteAllBytes(dirPath, bytes);
            newInsect.imgPath = dirPath;
        }
        
        // Inserting at index 0 keeps the newest sighting first, and UpdateLog draws the list in
        // that order.
        currentExpedition.yourInsects.Insert(0, newInsect);
        currentExpedition.inProgress = true;

        // Update Counters and save database
        gameManager.UpdateCounters();
        // UpdateCounters runs before the text below is rebuilt, so expeditionsInProgress already
        // counts this expedition.
        gameManager.SaveDatabase();

        Analytics.gua.sendEventHit("safari", "safari_added_" + (currentExpedition.id + 1), newInsect.count.ToString(), -1);

        // Set values to first screen
        InsectCount.text = "1";
        // The name field and count are reset so the next insect starts from an empty name and a
        // count of 1.
        insectNameInputField.text = string.Empty;
        expeditionsInProgress.text = "Gedaan: " + gameManager.expeditionsInProgress + "/" + gameManager.db.expeditions.Count;
        UpdateLog();

        CountInsectPanel.SetActive(false);
        ExpeditionLogPanel.SetActive(true);
        PlaySoundContinue();
    }

    public void PlaySoundSelectInput() {
        SoundManager.instance.PlaySound("InputInsectNameButton");
    }

    public void SetInsectName() {
        // Rejects an empty name and a name that is exactly one space; longer names made only of
        // whitespace pass.
        if (insectNameInputField.text.Length > 0 && insectNameInputField.text != " ") {
            NameInsectPanel.SetActive(false);
            CountInsectPanel.SetActive(true);
            PlaySoundContinue();
        } else {
            SoundManager.instance.PlaySound("LockedButton");
        }

    }

    public void AddInsect() {
        ExpeditionLogPanel.SetActive(false);
        AddInsectPanel.SetActive(true);
    }

    public void DeleteInsectLog() {
        // Only the first matching id is removed. The break is required, because enumerating a List
        // after Remove throws InvalidOperationException.
        foreach (Insect insect in currentExpedition.yourInsects) {
            if (insect.id == insectToBeDeleted) {
                currentExpedition.yourInsects.Remove(insect);
                break;
            }
        }

        // Saving and redrawing happen even when no id matched.
        gameManager.SaveDatabase();
        UpdateLog();
        deletePopup.SetActive(false);
        SoundManager.instance.PlaySound("ConfirmDeleteButton");
    }

    public void ShowDeletePopup(string id) {
        // Held until the popup is confirmed or cancelled; cancelling leaves the old id in place.
        insectToBeDeleted = id;
        deletePopup.SetActive(true);
    }

    public void CancelDeletePopup() {
        deletePopup.SetActive(false);
        SoundManager.instance.PlaySound("BackButtonFast");
    }

    public void UpdateLog() {
        // Reset log
        foreach (Transform child in ExpeditionInsectLog.transform) {
            // The child named Bottom is kept and every other child is destroyed. The destruction
            // is deferred to the end of the frame.
            if (child.name != "Bottom") {
                Destroy(child.gameObject);
            }
        }

        // value is the running y offset of the next item, in positive units.
        float value = 0;
        InsectLogItem previous = null;

        if (currentExpedition.yourInsects.Count > 0) {
            emptyMessage.SetActive(false);
        } else {
            emptyMessage.SetActive(true);
        }

        List<string> categories = new List<string>();

        foreach (Insect insect in currentExpedition.yourInsects) {
            // Each item turns on the divider of the one before it, so every item except the last
            // gets one here; the last keeps the prefab's setting.
            if (previous != null) {
                previous.divider.SetActive(true);
            }
            // Instantiate prefab for each insect card
            GameObject insect_log_item = Instantiate(inSectLogPrefab);
            // Find components of the prefab
            InsectLogItem temp = insect_log_item.GetComponent<InsectLogItem>();

            // Set all the right values and images
            Utils.AsyncSetTextureToImage(insect.imgPath, temp.insectImage, this, true, true);

            temp.insectName.text = insect.name;
            temp.insectCount.text = insect.count.ToString() + "x gezien";
            temp.insectSeen.text = insect.timestamp;
            temp.id = insect.id;
            previous = temp;
            // Set it to the parent
            insect_log_item.transform.SetParent(ExpeditionInsectLog.transform, false);

            // There is no gap before the first item, and each later item sits 80 below the one
            // before. With items 200 high: first at 0 (value 200), second at -280 (value 480),
            // third at -560.
            if (value > 0) {
                value += 80f;
            }

            insect_log_item.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, value * -1, 0);

            //Adjust height of scrollview
            ExpeditionInsectLog.GetComponent<RectTransform>().sizeDelta = new Vector2(ExpeditionInsectLog.GetComponent<RectTransform>().sizeDelta.x, insect_log_item.GetComponent<RectTransform>().sizeDelta.y + value + 80f);

            // Calculate new height position
            value += insect_log_item.transform.GetComponent<RectTransform>().rect.height;

            // The outer content is the log height plus a fixed 590, recomputed for every item;
            // with an empty log neither height changes.
            ScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector3(0, ExpeditionInsectLog.GetComponent<RectTransform>().sizeDelta.y + 590);

            // SaveInsect sets category to the name, so this counts distinct names: two entries
            // named Bij count as one Soort.
            if (!categories.Contains(insect.category)) {
                categories.Add(insect.category);
            }
        }

        int totalCount = 0;
        // Sums the per-entry counts: entries of 3 and 2 give "5 Totaal".
        for (int i = 0; i < currentExpedition.yourInsects.Count; i++) {
            Insect insect = currentExpedition.yourInsects[i];
            totalCount += insect.count;
        }

        leftCount.text = totalCount.ToString() + " Totaal";
        rightCount.text = categories.Count.ToString() + " Soorten";
        // The sharing panel copies the log totals so the screenshot shows them.
        SharingInsectCount.text = leftCount.text;
        SharingCategoriesCount.text = rightCount.text;
    }
    
    public void OpenExpedition(int expeditionNumber) {
        firstTimeAnimator.enabled = false;

        currentExpeditionNumber = expeditionNumber;
        // The index must be valid for db.expeditions and for every parallel list read below.
        currentExpedition = gameManager.db.expeditions[expeditionNumber];
        expeditionBackground.sprite = expeditionBackgrounds[expeditionNumber];
        expeditionName.text = currentExpedition.name;
        UpdateLog();

        ExpeditionIntroVideoTexture.enabled = false;

        videoPlayer.SetRawImage(ExpeditionIntroVideoTexture);
        // Clips are indexed like db.expeditions.
        videoPlayer.SetVideoClip(ExpeditionIntroClips[currentExpeditionNumber]);

        ExpeditionSelectionPanel.SetActive(false);
        ExpeditionIntroPanel.SetActive(true);
        videoPlayer.PlayVideo();

        PlayMusicFreek();

        SoundManager.instance.PlaySound("ContinueButtonGaNaar");
        StopMusicMain();
        // The ambience stays off during the intro; OpenSeletionPanel starts it again.
        SoundManager.instance.StopSound("SafariMenuAmbience");



    }

    public void ContinueFromIntroduction() {
        // The blur stays on until OpenSeletionPanel turns it off.
        blur.SetActive(true);
        ExpeditionIntroPanel.SetActive(false);
        // A dangerous expedition shows its popup first, and CloseDangerousPopup then opens the
        // log.
        if (expeditionDangerous[currentExpeditionNumber]) {
            dangerousPopup.SetActive(true);
        } else {
            ExpeditionLogPanel.SetActive(true);
        }

        videoPlayer.StopVideo();

        StopMusicFreek();
    }

    public void CloseDangerousPopup() {
        dangerousPopup.SetActive(false);
        ExpeditionLogPanel.SetActive(true);
        SoundManager.instance.PlaySound("ConfirmDeleteButton");
    }

}
