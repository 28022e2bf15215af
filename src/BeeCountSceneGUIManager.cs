/*
 * Drives the bee-count scene: onboarding videos, a main menu whose buttons follow the event
 * status, a practice countdown, a 30-minute counting session, saving a named count to the
 * database, and the logs of past counts with their detail and sharing views. Panels are switched
 * by hiding all of them and enabling one. The countdown and the counting timer share the
 * runningCoroutine field, so only one of them is tracked at a time, and each stop call ends
 * whichever is stored. Insect tallies live on the InsectTypeScript children of container until
 * SaveCounting copies them into a BeeCount, resets them and rebuilds the log. Deletions go through
 * a popup that first stores the target id in a field, which the confirm call later reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class BeeCountSceneGUIManager : GUIManager
{
    [Header("Video handling")]
    public RawImage videoTextureJoined;
    public RawImage videoTextureFinished;
    public RawImage videoTexturePractice;
    public VideoClip videoIntroDuring;
    public VideoClip videoJoined;
    public VideoClip videoFinished;
    public VideoClip videoPractice;
    public StreamVideo videoPlayer;

    [Header("Event Related")]
    public GameObject LiveLabel;
    public GameObject JoinButton;
    public GameObject PracticeButton;
    public GameObject StartButton;

    public GameObject UnlockedPanel;
    public GameObject FilterButton;
    public GameObject linkButton;

    [Header("Overlay")]
    public Text overlayCount;
    public Text overlayName;
    public Text overlayTextLeft;
    public Text overlayTextRight;

    [Header("Panels")]
    public GameObject container;
    public GameObject IntroPanel;
    public GameObject MainPanel;
    public GameObject JoinedPanel;
    public GameObject ReadyPanel;
    public GameObject BeeCountingPanel;
    public GameObject NameCountingPanel;
    public GameObject BeeCountingLogPanel;
    public GameObject SpecificBeeCountLogPanel;
    public GameObject FinishedPanel;
    public GameObject TipsPanel;

    [Header("MainPanel")]
    public Text balloonText;
    public GameObject countSign;
    public GameObject smallSign;

    [Header("PracticePanel")]
    public Text countDown;
    public GameObject practiceVideoPanel;

    public GameObject tips;
    public GameObject practiceStartButton;
    public GameObject countDownButton;

    [Header("FinishedPanel")]
    public GameObject freekImage;
    public GameObject freekVideo;

    [Header("CountingPanel")]
    public Text counter;
    public GameObject StopCountingPopup;
    public GameObject BeeCountingLog;
    public GameObject BeeCountDeletePopup;
    public GameObject BeeCountLogPrefab;
    public GameObject BeeCountEventLogPrefab;
    public GameObject BeeCountLog;
    public GameObject BeeCountScrollContent;
    public Text beeCountleftCount;
    public Text beeCountRightCount;
    public InputField beeCountName;
    public ScrollSnap ViewPort;

    [Header("SpecificBeeCount")]
    public GameObject InsectLog;
    public GameObject InsectDeletePopup;
    public GameObject SpecificBeeCountLogPrefab;
    public GameObject SpecificBeeCountLog;
    public GameObject SpecificBeeCountScrollContent;
    public Text specificBeeCountleftCount;
    public Text specificBeeCountRightCount;
    
    [Header("Sharing")]
    public GameObject SharingPanel;
	public GameObject SharingPanelSpecific;
	
	public Text SharingInsectCount;
    public GameObject SharingSpecificBeeCountLogPrefab;
    public GameObject SharingSpecificBeeCountLog;
    public GameObject SharingSpecificBeeCountScrollContent;
    public Text SharingSpecificBeeCountleftCount;
    public Text SharingSpecificBeeCountRightCount;

    public Texture2D inviteFriendsImage;
    
    /// <summary>
    /// Insect whose overlay is shown; it is null until UpdateCurrentlySelectedInsect runs, so
    /// AddCount and SubstractCount need a selection first.
    /// </summary>
    InsectTypeScript currentSelectedInsect;
    int totalCount;

    /// <summary>
    /// Holds either the countdown or the counting timer; StartCounting, StopCounting and
    /// CancelCountingProcess stop whatever is stored here.
    /// </summary>
    Coroutine runningCoroutine;
    /// <summary>
    /// Set by ShowDeletePopup and read by DeleteCountLog; likewise insectToBeDeleted pairs
    /// ShowSpecificDeletePopup with DeleteInsect.
    /// </summary>
    string countToBeDeleted;
    string insectToBeDeleted;
    /// <summary>
    /// Start time of the counting session as an hour and two-digit minutes, e.g. 9:05; SaveCounting
    /// builds the duration text from it and then clears it.
    /// </summary>
    string startCountingTime;
    /// <summary>
    /// Count shown in the detail log; UpdateSpecificBeeCountLog and DeleteInsect read it, so
    /// ShowSpecificBeeCountLog must have set it first.
    /// </summary>
    BeeCount selectedSpecificBeeCount;

    private void Start()
    {
        // Refreshes the event status before the first UI update, then subscribes so later changes
        // redraw the menu; OnDestroy removes the handler again.
        gameManager.CheckForEvent();
        UpdateEventInterface(gameManager.eventStatus);
        gameManager.OnEventStatusChanged += UpdateEventInterface;
        
        // Coming back from the mask scene skips onboarding and lands straight on the main panel
        // with the menu audio.
        if (gameManager.previousScene == "MaskScene")
        {
            ShowMainPanel();
            PlayMusicMain();
            StopSoundMainAmbience();
            SoundManager.instance.PlaySound("BijentellingMenu");
        }
        else
        {
            if (gameManager.eventStatus == GameManager.EventStatus.During)
            {
                // During the event the intro video plays only once, tracked under its own key,
                // separate from the key used outside the event.
                if (gameManager.CheckIfVideoIsShownBefore("BeeCount_IntroDuring"))
                    ContinueFromOnboarding();
                else
                {
                    videoPlayer.StopVideo();
                    videoPlayer.SetVideoClip(videoIntroDuring);
                    videoPlayer.PlayVideo();
                    PlayMusicFreek();
                    StopSoundMainAmbience();
                }
            }
            else
            {
                // Outside the event no video is started here; only the music plays until
                // ContinueFromOnboarding is called and records the key.
                if (gameManager.CheckIfVideoIsShownBefore("BeeCount_Intro"))
                    ContinueFromOnboarding();
                else
                    PlayMusicFreek();
            }
        }
    }

    private void OnDestroy()
    {
        gameManager.OnEventStatusChanged -= UpdateEventInterface;
        SoundManager.instance.StopSound("BijentellingMenu");
    }

    /// <summary>
    /// Sets the menu for the given status. Both non-During statuses take the else branch first, and
    /// After then hides the signs and the join button and replaces the balloon text, so After keeps
    /// the practice button but not the join button.
    /// </summary>
    void UpdateEventInterface(GameManager.EventStatus evenStatus)
    {
        if(evenStatus == GameManager.EventStatus.During)
        {
            balloonText.text = "Het is zover, dit weekend gaan we bijen tellen. Help je echt mee met de bijentelling? Gebruik dan het telformulier uit de winkel of ga naar";
            balloonText.fontSize = 25;
            balloonText.alignment = TextAnchor.UpperCenter;

            linkButton.SetActive(true);

            LiveLabel.SetActive(true);
            StartButton.SetActive(true);
            // The unlock panel appears only while the first event in the database is not yet
            // completed; SaveCounting completes it.
            if(!gameManager.db.events[0].completed)
                UnlockedPanel.SetActive(true);
            
            FilterButton.SetActive(true);
                
            PracticeButton.SetActive(false);
            JoinButton.SetActive(false);
        }
        else
        {
            balloonText.text = "Op 13 en 14 april gaan we bijen tellen. Maak nu vast een oefenrondje!";
            balloonText.fontSize = 28;
            balloonText.alignment = TextAnchor.MiddleCenter;
               

            linkButton.SetActive(false);

            LiveLabel.SetActive(false);
            StartButton.SetActive(false);
            UnlockedPanel.SetActive(false);
            FilterButton.SetActive(false);
            
            PracticeButton.SetActive(true);
            JoinButton.SetActive(true);
        }

        if (evenStatus == GameManager.EventStatus.After)
        {
            smallSign.SetActive(false);
            countSign.SetActive(false);
	        
            balloonText.text = "Ik ben uitgeteld, maar jij kunt met de app natuurlijk nog steeds bijen tellen in jouw tuin of op het balkon!";
            balloonText.fontSize = 28;
            balloonText.alignment = TextAnchor.MiddleCenter;            

            linkButton.SetActive(false);

            JoinButton.SetActive(false);   
        }
    }

    /// <summary>
    /// Only the top-level panels are hidden; popups such as StopCountingPopup and the delete popups
    /// keep their own state.
    /// </summary>
    void hideAllPanels()
    {
        IntroPanel.SetActive(false);
        MainPanel.SetActive(false);
        JoinedPanel.SetActive(false);
        ReadyPanel.SetActive(false);
        BeeCountingPanel.SetActive(false);
        NameCountingPanel.SetActive(false);
        BeeCountingLogPanel.SetActive(false);
        SpecificBeeCountLogPanel.SetActive(false);
        FinishedPanel.SetActive(false);
        TipsPanel.SetActive(false);
    }

    /// <summary>
    /// Records the intro key that matches the current status, so Start skips the intro next time in
    /// that status.
    /// </summary>
    public void ContinueFromOnboarding()
    {
        if (gameManager.eventStatus == GameManager.EventStatus.During)
            gameManager.UpdateVideoShownStatus("BeeCount_IntroDuring", true);
        else
            gameManager.UpdateVideoShownStatus("BeeCount_Intro", true);
        
        ShowMainPanel();
        videoPlayer.videoPlayer.isLooping = false;
            
        StopMusicFreek();
        PlayMusicMain();
        StopSoundMainAmbience();
        SoundManager.instance.PlaySound("BijentellingMenu");
    }
    
    public void ShowMainPanel()
    {
        hideAllPanels();
        MainPanel.SetActive(true);
        videoPlayer.StopVideo();
    }
    public void ShowTipsPanel()
    {
        hideAllPanels();
        TipsPanel.SetActive(true);

        SoundManager.instance.PlaySound("InfoButton");
    }

    public void ShowJoinPanel()
    {
        // Registers event notifications only when they have not been sent yet; otherwise it just
        // stores 1 under the notifications PlayerPrefs key.
        if (!gameManager.CheckNotificationsAreSend())
            Utils.RegisterEventNotifications();
        else
            PlayerPrefs.SetInt(GameManager.PLAYERPREFS_KEY_NOTIFICATIONS, 1);
        
        hideAllPanels();
        // The player renders into one target at a time, so the target is switched to this panel's
        // RawImage before the clip is set and played.
        videoPlayer.SetRawImage(videoTextureJoined);
        videoPlayer.SetVideoClip(videoJoined);
        JoinedPanel.SetActive(true);
        videoPlayer.PlayVideo();

        SoundManager.instance.PlaySound("ContinueButtonGaNaar");   
    }

    public void ShowReadyPanel()
    {
        hideAllPanels();
        ReadyPanel.SetActive(true);

        // The practice video plays only before the event and only the first time; its key is
        // stored as soon as playback starts, so leaving early still counts as shown.
        if (gameManager.eventStatus == GameManager.EventStatus.Before && !gameManager.CheckIfVideoIsShownBefore("BeeCount_Practice"))
        {
            tips.SetActive(false);
            videoPlayer.SetRawImage(videoTexturePractice);
            videoPlayer.SetVideoClip(videoPractice);
            practiceVideoPanel.SetActive(true);
            videoPlayer.PlayVideo();
            gameManager.UpdateVideoShownStatus("BeeCount_Practice", true);
            
            PlayMusicFreek();
            SoundManager.instance.StopSound("BijentellingMenu");
        }
        else
        {
            practiceVideoPanel.SetActive(false);
            tips.SetActive(true);
        }

        // The start and countdown buttons stay hidden until ShowReadyPanelStartButton and
        // StartCountingProcess reveal them in turn.
        practiceStartButton.SetActive(false);
        countDownButton.SetActive(false);

        SoundManager.instance.PlaySound("ContinueButtonGaNaar");   
    }

    /// <summary>
    /// Closes the practice video and returns to the tips and the menu music, undoing what
    /// ShowReadyPanel started.
    /// </summary>
    public void PracticeVideoContinue()
    {
        practiceVideoPanel.SetActive(false);
        tips.SetActive(true);
        videoPlayer.StopVideo();
        
        PlaySoundContinue();
        
        StopMusicFreek();
        PlayMusicMain();
        SoundManager.instance.PlaySound("BijentellingMenu");
    }

    public void ShowReadyPanelStartButton()
    {
        tips.SetActive(false);
        practiceStartButton.SetActive(true);
        countDownButton.SetActive(false);

        PlaySoundContinue();
    }

    /// <summary>
    /// The countdown starts from whatever number countDown shows. SaveCounting and
    /// CancelCountingProcess reset it to "5", so the text must stay a plain integer or int.Parse
    /// throws.
    /// </summary>
    public void StartCountingProcess()
    {
        // Sends an analytics event that tells an official count apart from a practice one.
        if(gameManager.eventStatus == GameManager.EventStatus.During)
            Strobotnik.GUA.Analytics.gua.sendEventHit ("bee_count", "official_started");
        else
            Strobotnik.GUA.Analytics.gua.sendEventHit ("bee_count", "practice_started");         

        tips.SetActive(false);
        practiceStartButton.SetActive(false);
        countDownButton.SetActive(true);

        // The starting value comes from the countdown text; with "5" the counting panel opens
        // after five one-second ticks.
        runningCoroutine = StartCoroutine(StartCountdown(int.Parse(countDown.text)));

        StopMusicMain();
        SoundManager.instance.StopSound("BijentellingMenu");
        SoundManager.instance.PlaySound("StartCounting");
    }

    public void CancelCountingProcess()
    {
        // The countdown stops and starts from 5 again next time.
        StopCoroutine(runningCoroutine);
        countDown.text = "5";
        // Restores the menu audio that StartCountingProcess stopped.
        SoundManager.instance.StopSound("StartCounting");
        PlayMusicMain();
        SoundManager.instance.PlaySound("BijentellingMenu");
    }

    public void ShowCountingLog()
    {
        // Rebuilds the log before showing it so that deletions and new saves are reflected.
        UpdateCountLog();

        hideAllPanels();
        BeeCountingLogPanel.SetActive(true);
        
        SoundManager.instance.PlaySound("ContinueButtonGaNaar");   
    }

    public void ShowFinishedPanel()
    {
        hideAllPanels();
        // The finish video plays only the first time during the event; otherwise a still image is
        // shown instead.
        if (gameManager.eventStatus == GameManager.EventStatus.During && !gameManager.CheckIfVideoIsShownBefore("BeeCount_FinishedDuring"))
        {
            freekImage.SetActive(false);
            freekVideo.SetActive(true);
            videoPlayer.SetRawImage(videoTextureFinished);
            videoPlayer.SetVideoClip(videoFinished);
            videoPlayer.PlayVideo();
            gameManager.UpdateVideoShownStatus("BeeCount_FinishedDuring", true);
        }
        else
        {
            freekImage.SetActive(true);
            freekVideo.SetActive(false);
        }
        FinishedPanel.SetActive(true);
    }

    public void HideUnlockedPanel()
    {
        UnlockedPanel.SetActive(false);
    }

    /// <summary>
    /// Picks the stored count with the given id; the loop has no break, so with duplicate ids the
    /// last match wins, and with no match the previous selection stays.
    /// </summary>
    public void ShowSpecificBeeCountLog(string id)
    {
        hideAllPanels();
        
        foreach (BeeCount x in gameManager.db.beeCounts)
        {
            if (x.id == id)
            {
                selectedSpecificBeeCount = x;
            }
        }
        UpdateSpecificBeeCountLog();

        SpecificBeeCountLogPanel.SetActive(true);
    }

    /// <summary>
    /// Ticks once per second and writes the new value; from 5 the text reads 4, 3, 2, 1, 0, and at
    /// 0 StartCounting runs, which also stops this coroutine through runningCoroutine.
    /// </summary>
    IEnumerator StartCountdown(int countdownValue)
    {
        int currCountdownValue = countdownValue;

        while (currCountdownValue > 0)
        {
            yield return new WaitForSeconds(1.0f);
            currCountdownValue--;
            countDown.text = currCountdownValue.ToString();
            if (currCountdownValue == 0)
            {
                StartCounting();
            }
        }
    }

    /// <summary>
    /// Called directly or from the countdown; it stops whatever coroutine is stored before
    /// replacing it with the 30-minute timer.
    /// </summary>
    public void StartCounting()
    {
        StopCoroutine(runningCoroutine);
        hideAllPanels();
        BeeCountingPanel.SetActive(true);

        runningCoroutine = StartCoroutine(StartCountingCounter());
        // The hour is not padded but the minutes are, e.g. 9:05.
        startCountingTime = DateTime.Now.Hour + ":" + DateTime.Now.ToString("mm");
    }

    /// <summary>
    /// Counts down from 1800 seconds. At 0 it stops counting as the stop button does, which opens
    /// the name panel.
    /// </summary>
    IEnumerator StartCountingCounter()
    {
        int OrigTime = 30 * 60;
        while (OrigTime > 0)
        {
            yield return new WaitForSeconds(1.0f);
            OrigTime--;

            // Minutes are unpadded and seconds always have two digits: 1799 gives 29:59, 545 gives
            // 9:05.
            counter.text = (OrigTime / 60) + ":" + ((OrigTime % 60) >= 10 ? (OrigTime % 60).ToString() : "0" + (OrigTime % 60));

            if (OrigTime == 0)
            {
                StopCounting();
            }
        }
    }

    /// <summary>
    /// Stores the insect and refreshes the overlay with its name, its count with a seen suffix, and
    /// its first and third info texts.
    /// </summary>
    public void UpdateCurrentlySelectedInsect(InsectTypeScript currentSelectedInsect)
    {
        this.currentSelectedInsect = currentSelectedInsect;

        overlayName.text = currentSelectedInsect.insectName;
        overlayCount.text = currentSelectedInsect.count.ToString() + "x gezien";

        overlayTextLeft.text = currentSelectedInsect.info1;
        overlayTextRight.text = currentSelectedInsect.info3;
    }

    public void AddCount()
    {
        // The count lives on the InsectTypeScript itself, so it persists until SaveCounting resets
        // it to 0.
        currentSelectedInsect.count++;
        UpdateCurrentlySelectedInsect(currentSelectedInsect);
        SoundManager.instance.PlaySound("BijenPlusAndMinusCount");
    }

    public void SubstractCount()
    {
        // Clamped at zero; with a count of 0 the overlay is still refreshed and the sound still
        // plays.
        if (currentSelectedInsect.count > 0)
            currentSelectedInsect.count--;
        
        UpdateCurrentlySelectedInsect(currentSelectedInsect);
        SoundManager.instance.PlaySound("BijenPlusAndMinusCount");
    }

    public void ShowStopCountingPopup()
    {
        StopCountingPopup.SetActive(true);
        SoundManager.instance.PlaySound("ContinueButtonGaNaar");
    }

    public void HideStopCountingPopup()
    {
        StopCountingPopup.SetActive(false);
        SoundManager.instance.PlaySound("BackButtonFast");
    }

    /// <summary>
    /// Reached from the stop popup or when the timer hits 0; it stops the timer, shows the name
    /// panel over the counting panel without hiding it, and focuses the name field.
    /// </summary>
    public void StopCounting()
    {
        StopCoroutine(runningCoroutine);
        StopCountingPopup.SetActive(false);
        NameCountingPanel.SetActive(true);

        beeCountName.Select();
        
        PlaySoundContinue();
    }

    public void ShowDeletePopup(string id)
    {
        countToBeDeleted = id;
        BeeCountDeletePopup.SetActive(true);
    }

    public void CancelDeletePopup()
    {
        BeeCountDeletePopup.SetActive(false);
        InsectDeletePopup.SetActive(false);
        SoundManager.instance.PlaySound("BackButtonFast");
    }

    /// <summary>
    /// Removes the first count whose id matches countToBeDeleted; the break leaves the loop right
    /// after the removal, since enumerating a changed list throws. With no match nothing is
    /// removed, but the database is still saved and the log rebuilt.
    /// </summary>
    public void DeleteCountLog()
    {
        foreach (BeeCount x in gameManager.db.beeCounts)
        {
            if (x.id == countToBeDeleted)
            {
                gameManager.db.beeCounts.Remove(x);
                break;
            }
        }

        gameManager.SaveDatabase();
        UpdateCountLog();
        BeeCountDeletePopup.SetActive(false);
        
        SoundManager.instance.PlaySound("ConfirmDeleteButton");
    }

    public void ShowSpecificDeletePopup(string id)
    {
        insectToBeDeleted = id;
        InsectDeletePopup.SetActive(true);
    }

    /// <summary>
    /// Same pattern for one insect inside the selected count; both logs are rebuilt because the
    /// totals in the main log also sum insect counts.
    /// </summary>
    public void DeleteInsect()
    {
        foreach (Insect x in selectedSpecificBeeCount.insects)
        {
            if (x.id == insectToBeDeleted)
            {
                selectedSpecificBeeCount.insects.Remove(x);
                break;
            }
        }

        gameManager.SaveDatabase();
        UpdateCountLog();
        UpdateSpecificBeeCountLog();
        InsectDeletePopup.SetActive(false);
    }

    public void SaveCounting()
    {
        // An empty name or a single space leaves everything as it is; longer names made only of
        // whitespace pass.
        if (beeCountName.text.Length > 0 && beeCountName.text != " ")
        {
            List<Insect> beeCountInsects = new List<Insect>();

            // The month name is formatted with gameManager.CustomLanguage; the duration form
            // inserts startCountingTime, e.g. a start at 9:05 and a save at 9:40 give "9:05-9:40"
            // after the date.
            string timeStamp = DateTime.Now.Day + " " + DateTime.Now.ToString("MMMM",gameManager.CustomLanguage) + "; " + DateTime.Now.Hour + ":" + DateTime.Now.ToString("mm");
            string durationTimeStamp = DateTime.Now.Day + " " + DateTime.Now.ToString("MMMM",gameManager.CustomLanguage) + "; " + startCountingTime + "-" + DateTime.Now.Hour + ":" + DateTime.Now.ToString("mm");

            // Only insects with a positive count are saved, and each one's count is reset to 0 so
            // the next session starts empty.
            foreach (Transform insect in container.transform)
            {
                InsectTypeScript insectTypeScript = insect.GetComponent<InsectTypeScript>();
                if (insectTypeScript.count > 0)
                {
                    Insect beeCountInsect = new Insect();
                    beeCountInsect.count = insectTypeScript.count;
                    beeCountInsect.name = insectTypeScript.insectName;
                    // The category is set to the insect name, so the species totals in the logs
                    // count distinct names.
                    beeCountInsect.category = insectTypeScript.insectName;
                    beeCountInsect.timestamp = timeStamp;
                    beeCountInsect.id = insectTypeScript.id;

                    beeCountInsects.Add(beeCountInsect);
                    Strobotnik.GUA.Analytics.gua.sendEventHit ("bee_count", "bee_count_" + beeCountInsect.name.ToLower() + "_counted", "" + beeCountInsect.count);
                    
                    insectTypeScript.count = 0;
                }
            }

            BeeCount beeCount = new BeeCount();
            // totalCount is the number of insect entries, not the sum of counts: 3 of one insect
            // and 2 of another give 2.
            beeCount.totalCount = beeCountInsects.Count;
            beeCount.name = beeCountName.text;
            beeCount.timestamp = timeStamp;
            beeCount.durationTimeStamp = durationTimeStamp;
            beeCount.insects = beeCountInsects;
            // The id joins the name, the entry count, the timestamp and the current millisecond.
            beeCount.id = beeCount.name + beeCount.totalCount + beeCount.timestamp + DateTime.Now.Millisecond;
            
            if (gameManager.eventStatus == GameManager.EventStatus.During)
            {
                beeCount.duringEvent = true;

                // Completing the first event and unlocking the last mask in the list happen only
                // on the first count saved during the event.
                if (!gameManager.db.events[0].completed)
                {
                    Strobotnik.GUA.Analytics.gua.sendEventHit ("bee_count", "bee_count_mask_unlocked");
                    gameManager.db.events[0].completed = true;
                    gameManager.db.masks[gameManager.db.masks.Count - 1].unlocked = true;
                }
            }
            
            // The newest count goes to index 0, which UpdateCountLog shows first with the highest
            // number.
            gameManager.db.beeCounts.Insert(0, beeCount);
            gameManager.SaveDatabase();

            UpdateCountLog();

            // Resets the session state to its defaults, so a new practice or count starts from 5
            // and 30:00 with the tips shown.
            startCountingTime = string.Empty;
            beeCountName.Select();
            beeCountName.text = string.Empty;
            countDown.text = "5";
            counter.text = "30:00";
            tips.SetActive(true);
            countDownButton.SetActive(false);
            practiceStartButton.SetActive(false);
            ViewPort.SnapToPosition(0);

            hideAllPanels();
            ShowFinishedPanel();
            
            PlaySoundContinue();
        }
    }

    /// <summary>
    /// Rebuilds the past-counts list. Children other than "Bottom" are destroyed, items are placed
    /// top-down by tracking a running height, and totals across every saved count are computed at
    /// the end.
    /// </summary>
    public void UpdateCountLog()
    {
        foreach (Transform child in BeeCountingLog.transform)
        {
            if (child.name != "Bottom")
            {
                Destroy(child.gameObject);
            }
        }

        float height = 0;
        int totalCountAll = 0;
        List<string> categoryList = new List<string>();

        BeeCountLogItem lastBeeCountLogItem = null;
        int itemNumber = gameManager.db.beeCounts.Count;
        bool lastItemIsSpecialEvent = false;
        
        foreach (BeeCount item in gameManager.db.beeCounts)
        {
            // A divider is shown under the previous item only when the current item is not an
            // event count.
            if (lastBeeCountLogItem != null && !item.duringEvent)
            {
                lastBeeCountLogItem.divider.SetActive(true);
            }
            // A 40-unit gap goes before each item except the first and any item that follows an
            // event item; normal items of height 100 sit at 0, 140 and 280.
            if (height > 0 && !lastItemIsSpecialEvent)
            {
                height += 40;
            }

            GameObject _beeCountLogPrefab = BeeCountLogPrefab;
            if (item.duringEvent)
            {
                _beeCountLogPrefab = BeeCountEventLogPrefab;
                lastItemIsSpecialEvent = true;
            }
            else
                lastItemIsSpecialEvent = false;
            
            GameObject itemInstance = Instantiate(_beeCountLogPrefab);
            BeeCountLogItem beeCountLogItem = itemInstance.GetComponent<BeeCountLogItem>();
            beeCountLogItem.title.text = item.name;
            beeCountLogItem.timestamp.text = item.timestamp;
            beeCountLogItem.id = item.id;
            // Numbers count down from the list size, so with three counts the labels read 3, 2, 1.
            beeCountLogItem.imageNumber.text = itemNumber.ToString();

            lastBeeCountLogItem = beeCountLogItem;
            
            itemNumber--;

            itemInstance.transform.SetParent(BeeCountLog.transform, false);

            itemInstance.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, height * -1, 0);
            // The log is sized to end at the bottom of the item just placed, and the scroll
            // content adds 250 below that.
            BeeCountLog.GetComponent<RectTransform>().sizeDelta = new Vector2(BeeCountLog.GetComponent<RectTransform>().sizeDelta.x, itemInstance.GetComponent<RectTransform>().sizeDelta.y + height);
            

            height += itemInstance.transform.GetComponent<RectTransform>().rect.height;

            BeeCountScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector3(0, BeeCountLog.GetComponent<RectTransform>().sizeDelta.y + 250);

            // The totals sum every insect count across all saved counts and count the distinct
            // categories.
            foreach (Insect insect in item.insects)
            {
                totalCountAll += insect.count;
                if (!categoryList.Contains(insect.category))
                {
                    categoryList.Add(insect.category);
                }
            }
        }

        beeCountleftCount.text = totalCountAll.ToString() + " totaal";
        beeCountRightCount.text = categoryList.Count.ToString() + " soorten";

        // The sharing view reuses the total text.
        SharingInsectCount.text = beeCountleftCount.text;
    }

    /// <summary>
    /// Builds the selected count's insect list twice, once for the visible panel and once for the
    /// sharing panel, giving both rows the same position, text and sprite.
    /// </summary>
    public void UpdateSpecificBeeCountLog()
    {
        foreach (Transform child in SpecificBeeCountLog.transform)
        {
            if (child.name != "Bottom")
            {
                Destroy(child.gameObject);
            }
        }
        foreach (Transform child in SharingSpecificBeeCountLog.transform)
        {
            if (child.name != "Bottom")
            {
                Destroy(child.gameObject);
            }
        }

        float height = 0;
        SpecificBeeCountLogItem lastSpecificBeeCountLogItem = null;
        SpecificBeeCountLogItem lastSharingSpecificBeeCountLogItem = null;
        int count = 0;
        List<string> categoryList = new List<string>();

        foreach (Insect item in selectedSpecificBeeCount.insects)
        {
            if (lastSpecificBeeCountLogItem != null)
            {
                lastSpecificBeeCountLogItem.divider.SetActive(true);
            }
            if (lastSharingSpecificBeeCountLogItem != null)
            {
                lastSharingSpecificBeeCountLogItem.divider.SetActive(true);
            }

            GameObject itemInstance2 = Instantiate(SpecificBeeCountLogPrefab);
            GameObject itemInstance = Instantiate(SharingSpecificBeeCountLogPrefab);

            SpecificBeeCountLogItem SharingItemInstance = itemInstance.GetComponent<SpecificBeeCountLogItem>();
            
            SpecificBeeCountLogItem itemInstance2SpecificBeeCountLogItem = itemInstance2.GetComponent<SpecificBeeCountLogItem>();

            
            Image Image = itemInstance2SpecificBeeCountLogItem.image;
            // The sprite is loaded from Resources under Bees/ plus the insect id; a missing asset
            // gives a null sprite.
            var itemName = Resources.Load<Sprite>("Bees/" + item.id);
            SharingItemInstance.image.sprite = itemName;
            Image.sprite = itemName;

            Text Title = itemInstance2SpecificBeeCountLogItem.title;
            var titleText = item.name;
            SharingItemInstance.title.text = titleText;
            Title.text = titleText;

            Text Count = itemInstance2SpecificBeeCountLogItem.count;
            var countText = item.count + "x gezien";
            SharingItemInstance.count.text = countText;
            Count.text = countText;

            var idText = item.id;
            SharingItemInstance.id = idText;
            itemInstance2SpecificBeeCountLogItem.id = idText;

            lastSpecificBeeCountLogItem = itemInstance2SpecificBeeCountLogItem;
            lastSharingSpecificBeeCountLogItem = SharingItemInstance;
            itemInstance2.transform.SetParent(SpecificBeeCountLog.transform, false);
            itemInstance.transform.SetParent(SharingSpecificBeeCountLog.transform, false);

            // Unlike the main log, the 40-unit gap applies before every item but the first.
            if (height > 0)
            {
                height += 40;
            }           
            
            itemInstance.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, height * -1, 0);
            itemInstance2SpecificBeeCountLogItem.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, height * -1, 0);            
            SharingSpecificBeeCountLog.GetComponent<RectTransform>().sizeDelta = SpecificBeeCountLog.GetComponent<RectTransform>().sizeDelta = new Vector2(SpecificBeeCountLog.GetComponent<RectTransform>().sizeDelta.x, itemInstance2.GetComponent<RectTransform>().sizeDelta.y + height);

            height += itemInstance2SpecificBeeCountLogItem.transform.GetComponent<RectTransform>().rect.height;
            // The scroll content of both views is the log height plus 590.
            SharingSpecificBeeCountScrollContent.GetComponent<RectTransform>().sizeDelta = SpecificBeeCountScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector3(0, SpecificBeeCountLog.GetComponent<RectTransform>().sizeDelta.y + 590);

            if (!categoryList.Contains(item.category))
            {
                categoryList.Add(item.category);
            }

            count += item.count;
        }

        // The left text shows the session's time span and the right text the sum of insect counts.
        specificBeeCountleftCount.text = selectedSpecificBeeCount.durationTimeStamp;
        specificBeeCountRightCount.text = count + " Totaal";
        
        SharingSpecificBeeCountleftCount.text = specificBeeCountleftCount.text;
        SharingSpecificBeeCountRightCount.text = specificBeeCountRightCount.text;
    }

    /// <summary>
    /// Shares the overall results by capturing a screenshot with the sharing panel enabled.
    /// </summary>
    public void ShareBeeCount()
    {
        GameObject[] obj = new GameObject[] { SharingPanel };
        Share(obj);
    }

    public void ShareBeeCountSpecific()
    {
        GameObject[] obj = new GameObject[] { SharingPanelSpecific };
        Share(obj);
    }

    public void InviteFriends()
    {
        NatShareU.NatShare.Share (inviteFriendsImage);
    }

    /// <summary>
    /// The capture manager enables the given objects while it takes the screenshot; the analytics
    /// event is sent before the capture.
    /// </summary>
    void Share(GameObject[] gameObjects)
    {
        Strobotnik.GUA.Analytics.gua.sendEventHit ("bee_count", "results_shared");
        captureManager.gameObjectsToBeEnabledWhileTakingScreenhot = gameObjects;
        captureManager.CaptureScreenshot(true);
    }

    public void PlaySoundSelectInput()
    {
        SoundManager.instance.PlaySound("InputInsectNameButton");
    }
    
    public void PlaySoundBeeCountAmbience()
    {
        SoundManager.instance.PlaySound("BijentellingMenu");
    }

    public void ClickedLink(string url)
    {
        Application.OpenURL(url);
    }

}
