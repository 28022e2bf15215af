using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The bee count: intro, menu, join, practice and counting with the species carousel, the count log
/// with its specific logs, and the sharing panels.
/// </summary>
public static class BeeCountScene
{
    public static void Build()
    {
        GameObject canvas = Make.Object("BeeCountCanvas");
        canvas.AddComponent<CanvasScaler>();
        Transform c = canvas.transform;

        // The intro video's Start must run before the screen's Start, which may stop or replace it.
        GameObject intro = Make.Object("IntroPanel", c);
        StreamVideo video = Make.Video(Make.Object("VideoPlayer", c), intro.transform, "IntroVideo", "BeeCountIntro");
        video.videoPlayer.isLooping = true;

        BeeCountSceneGUIManager gui = canvas.AddComponent<BeeCountSceneGUIManager>();
        gui.videoPlayer = video;
        gui.videoIntroDuring = new VideoClip { name = "BeeCountIntroDuring" };
        gui.videoJoined = new VideoClip { name = "BeeCountJoined" };
        gui.videoFinished = new VideoClip { name = "BeeCountFinished" };
        gui.videoPractice = new VideoClip { name = "BeeCountPractice" };
        gui.inviteFriendsImage = new Texture2D(4, 4) { name = "InviteFriends" };
        gui.IntroPanel = intro;
        Make.Button("ContinueButton", intro.transform, gui.ContinueFromOnboarding);

        Transform main = Panel("MainPanel", c, gui.GoToMainScene);
        main.Find("BackButton").GetComponent<Button>().onClick.AddListener(gui.PlaySoundBackPressed);
        gui.MainPanel = main.gameObject;
        gui.balloonText = Make.Text("Balloon", main);
        gui.countSign = Make.Object("CountSign", main);
        gui.smallSign = Make.Object("SmallSign", main);
        gui.LiveLabel = Make.Text("LiveLabel", main, "LIVE").gameObject;
        gui.JoinButton = Make.Button("JoinButton", main, gui.ShowJoinPanel).gameObject;
        gui.PracticeButton = Make.Button("PracticeButton", main, gui.ShowReadyPanel).gameObject;
        gui.StartButton = Make.Button("StartButton", main, gui.ShowReadyPanel).gameObject;
        gui.FilterButton = Make.Button("FilterButton", main, gui.GoToMaskScene).gameObject;
        gui.linkButton = Make.Button("LinkButton", main, () => gui.ClickedLink("https://groenmarkt.example/bijentelling")).gameObject;
        Make.Button("TipsButton", main, gui.ShowTipsPanel);
        Make.Button("LogButton", main, gui.ShowCountingLog);
        Make.Button("AmbienceButton", main, gui.PlaySoundBeeCountAmbience);
        gui.UnlockedPanel = Make.Inactive("UnlockedPanel", main);
        Make.Button("MaskButton", gui.UnlockedPanel.transform, gui.GoToMaskScene);
        Make.Button("CloseButton", gui.UnlockedPanel.transform, gui.HideUnlockedPanel);

        Transform joined = Panel("JoinedPanel", c, gui.ShowMainPanel);
        gui.JoinedPanel = joined.gameObject;
        gui.videoTextureJoined = Make.Add<RawImage>("JoinedVideo", joined);

        Transform ready = Panel("ReadyPanel", c, gui.ShowMainPanel);
        gui.ReadyPanel = ready.gameObject;
        // Leaving by back during the countdown stops it (the canvas's StopAllCoroutines) and puts it back to 5.
        ready.Find("BackButton").GetComponent<Button>().onClick.AddListener(() => { gui.StopAllCoroutines(); gui.countDown.text = "5"; });
        gui.practiceVideoPanel = Make.Inactive("PracticeVideoPanel", ready);
        gui.videoTexturePractice = Make.Add<RawImage>("PracticeVideo", gui.practiceVideoPanel.transform);
        Make.Button("PracticeVideoContinueButton", gui.practiceVideoPanel.transform, gui.PracticeVideoContinue);
        gui.tips = Make.Object("Tips", ready);
        Make.Button("TipsContinueButton", gui.tips.transform, gui.ShowReadyPanelStartButton);
        gui.practiceStartButton = Make.Button("PracticeStartButton", ready, gui.StartCountingProcess).gameObject;
        // Tapping the countdown cancels it and goes back to the menu.
        Button countDownButton = Make.Button("CountDownButton", ready, gui.CancelCountingProcess);
        countDownButton.onClick.AddListener(gui.ShowMainPanel);
        gui.countDownButton = countDownButton.gameObject;
        gui.countDown = Make.Text("CountDown", countDownButton.transform, "5");

        Transform counting = Panel("BeeCountingPanel", c, null);
        gui.BeeCountingPanel = counting.gameObject;
        gui.counter = Make.Text("Counter", counting, "30:00");
        gui.overlayName = Make.Text("OverlayName", counting);
        gui.overlayCount = Make.Text("OverlayCount", counting);
        gui.overlayTextLeft = Make.Text("OverlayTextLeft", counting);
        gui.overlayTextRight = Make.Text("OverlayTextRight", counting);
        GameObject carousel = Make.Object("Carousel", counting);
        carousel.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 500f);
        BeeCountingScroll scroll = Make.Add<BeeCountingScroll>("ViewPort", carousel.transform);
        gui.ViewPort = scroll;
        scroll.beeCountCanvas = gui;
        gui.container = Make.Object("Species", scroll.transform);
        Make.Set(scroll, "contentContainer", gui.container.GetComponent<RectTransform>());
        Make.Set(scroll, "itemWidth", 400f);
        Make.Set(scroll, "spaceBetween", 40f);
        // Placeholder species; each id has a blank picture Resources/Bees/<id>.png.
        for (int i = 1; i <= 4; i++)
        {
            InsectTypeScript insect = Make.Add<InsectTypeScript>("Bee" + i, gui.container.transform);
            insect.id = i.ToString();
            insect.insectName = "Soort " + i;
            insect.info1 = "Info " + i + " links";
            insect.info3 = "Info " + i + " rechts";
            insect.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 400f);
        }
        Make.Button("PlusButton", counting, gui.AddCount);
        Make.Button("MinusButton", counting, gui.SubstractCount);
        Make.Button("StopButton", counting, gui.ShowStopCountingPopup);
        gui.StopCountingPopup = Make.Inactive("StopCountingPopup", counting);
        Make.Button("YesButton", gui.StopCountingPopup.transform, gui.StopCounting);
        Make.Button("NoButton", gui.StopCountingPopup.transform, gui.HideStopCountingPopup);

        Transform naming = Panel("NameCountingPanel", c, null);
        gui.NameCountingPanel = naming.gameObject;
        gui.beeCountName = Make.Add<InputField>("NameInput", naming);
        Make.Button("NameInputButton", gui.beeCountName.transform, gui.PlaySoundSelectInput);
        Make.Button("SaveButton", naming, gui.SaveCounting);

        Transform finished = Panel("FinishedPanel", c, gui.ShowMainPanel);
        gui.FinishedPanel = finished.gameObject;
        gui.freekImage = Make.Object("FreekImage", finished);
        gui.freekVideo = Make.Inactive("FreekVideo", finished);
        gui.videoTextureFinished = Make.Add<RawImage>("FinishedVideo", gui.freekVideo.transform);
        Make.Button("LogButton", finished, gui.ShowCountingLog);

        Transform log = Panel("BeeCountingLogPanel", c, gui.ShowMainPanel);
        gui.BeeCountingLogPanel = log.gameObject;
        gui.beeCountleftCount = Make.Text("TotalCount", log);
        gui.beeCountRightCount = Make.Text("SpeciesCount", log);
        gui.BeeCountScrollContent = Make.Object("ScrollContent", log);
        gui.BeeCountLog = gui.BeeCountingLog = Log(gui.BeeCountScrollContent.transform);
        Make.Button("ShareButton", log, gui.ShareBeeCount);
        Make.Button("InviteButton", log, gui.InviteFriends);
        gui.BeeCountDeletePopup = Make.Inactive("BeeCountDeletePopup", log);
        Make.Button("ConfirmButton", gui.BeeCountDeletePopup.transform, gui.DeleteCountLog);
        Make.Button("CancelButton", gui.BeeCountDeletePopup.transform, gui.CancelDeletePopup);
        gui.BeeCountLogPrefab = LogItem("BeeCountLogItem");
        gui.BeeCountEventLogPrefab = LogItem("BeeCountEventLogItem");

        Transform specific = Panel("SpecificBeeCountLogPanel", c, gui.ShowCountingLog);
        gui.SpecificBeeCountLogPanel = specific.gameObject;
        gui.specificBeeCountleftCount = Make.Text("TimeSpan", specific);
        gui.specificBeeCountRightCount = Make.Text("Total", specific);
        gui.SpecificBeeCountScrollContent = Make.Object("ScrollContent", specific);
        gui.SpecificBeeCountLog = gui.InsectLog = Log(gui.SpecificBeeCountScrollContent.transform);
        Make.Button("ShareButton", specific, gui.ShareBeeCountSpecific);
        gui.InsectDeletePopup = Make.Inactive("InsectDeletePopup", specific);
        Make.Button("ConfirmButton", gui.InsectDeletePopup.transform, gui.DeleteInsect);
        Make.Button("CancelButton", gui.InsectDeletePopup.transform, gui.CancelDeletePopup);
        gui.SpecificBeeCountLogPrefab = SpecificItem("SpecificBeeCountLogItem", true);
        gui.SharingSpecificBeeCountLogPrefab = SpecificItem("SharingSpecificBeeCountLogItem", false);

        Transform tips = Panel("TipsPanel", c, gui.ShowMainPanel);
        gui.TipsPanel = tips.gameObject;

        // Shown only while a screenshot is taken for sharing.
        gui.SharingPanel = Make.Inactive("SharingPanel", c);
        gui.SharingInsectCount = Make.Text("TotalCount", gui.SharingPanel.transform);
        gui.SharingPanelSpecific = Make.Inactive("SharingPanelSpecific", c);
        Transform sharing = gui.SharingPanelSpecific.transform;
        gui.SharingSpecificBeeCountleftCount = Make.Text("TimeSpan", sharing);
        gui.SharingSpecificBeeCountRightCount = Make.Text("Total", sharing);
        gui.SharingSpecificBeeCountScrollContent = Make.Object("ScrollContent", sharing);
        gui.SharingSpecificBeeCountLog = Log(gui.SharingSpecificBeeCountScrollContent.transform);
    }

    // An inactive panel, with a back button when it has one.
    static Transform Panel(string name, Transform canvas, UnityEngine.Events.UnityAction back)
    {
        Transform panel = Make.Inactive(name, canvas).transform;
        if (back != null) Make.Button("BackButton", panel, back);
        return panel;
    }

    static GameObject Log(Transform parent)
    {
        GameObject log = Make.Object("Log", parent);
        log.GetComponent<RectTransform>().sizeDelta = new Vector2(900f, 0f);
        Make.Object("Bottom", log.transform);
        return log;
    }

    static GameObject LogItem(string name)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(900f, 100f);
        BeeCountLogItem item = prefab.AddComponent<BeeCountLogItem>();
        prefab.AddComponent<Button>().onClick.AddListener(item.ShowSpecificBeeCountingLog);
        item.imageNumber = Make.Text("Number", prefab.transform);
        item.title = Make.Text("Title", prefab.transform);
        item.timestamp = Make.Text("Timestamp", prefab.transform);
        item.divider = Make.Inactive("Divider", prefab.transform);
        Make.Button("DeleteButton", prefab.transform, item.Delete);
        return prefab;
    }

    static GameObject SpecificItem(string name, bool deletable)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(900f, 100f);
        SpecificBeeCountLogItem item = prefab.AddComponent<SpecificBeeCountLogItem>();
        item.image = Make.Add<Image>("Image", prefab.transform);
        item.title = Make.Text("Title", prefab.transform);
        item.count = Make.Text("Count", prefab.transform);
        item.divider = Make.Inactive("Divider", prefab.transform);
        if (deletable) Make.Button("DeleteButton", prefab.transform, item.Delete);
        return prefab;
    }
}
