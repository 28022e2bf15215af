using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The safaris: onboarding video, the carousel of the 8 safaris, each one's intro video and log,
/// its tips, adding an insect (photo, name, count), deleting one and sharing the log.
/// </summary>
public static class ExpeditionsScene
{
    // In the order of the database's expeditions; buttons, sprites, clips and tips take these names.
    static readonly string[] Safaris = { "Huis", "Tuin", "Akker", "Boomgaard", "Kas", "Sloot", "Bos", "Hei" };

    public static void Build()
    {
        GameObject root = Make.Object("ExpeditionsSceneCanvas");
        Transform canvas = root.transform;
        root.AddComponent<CanvasScaler>();

        // The video's Start (which plays the onboarding clip) runs before the manager's Start,
        // which stops it again for a returning visitor.
        GameObject onboarding = Make.Object("OnboardingPanel", canvas);
        StreamVideo video = Make.Video(Make.Object("VideoPlayer", canvas), onboarding.transform, "OnboardingVideo", "ExpeditionsOnboarding");
        ExpeditionsSceneGUIManager gui = root.AddComponent<ExpeditionsSceneGUIManager>();
        gui.OnboardingPanel = onboarding;
        gui.videoPlayer = video;
        Make.Button("OnboardingContinueButton", onboarding.transform, gui.ContinueFromOnboarding);

        // The carousel of the safaris, with each one's progress mark.
        gui.ExpeditionSelectionPanel = Make.Inactive("ExpeditionSelectionPanel", canvas);
        Transform selection = gui.ExpeditionSelectionPanel.transform;
        gui.expeditionsInProgress = Make.Text("ExpeditionsInProgress", selection);
        Make.Button("BackToMenuButton", selection, gui.GoToMainScene).onClick.AddListener(gui.PlaySoundBackPressed);
        gui.scrollView = Make.Object("ScrollView", selection);
        gui.scrollView.AddComponent<Animator>();
        gui.scrollView.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 900f);
        GameObject viewPort = Make.Object("ViewPort", gui.scrollView.transform);
        Transform content = Make.Object("Content", viewPort.transform).transform;
        ExpeditionsScroll scroll = viewPort.AddComponent<ExpeditionsScroll>();
        Make.Set(scroll, "contentContainer", content.GetComponent<RectTransform>());
        Make.Set(scroll, "itemWidth", 600f);
        Make.Set(scroll, "spaceBetween", 40f);

        gui.expeditionDangerous = new bool[Safaris.Length];
        gui.expeditionDangerous[5] = true; // the ditch
        gui.ExpeditionIntroClips = new VideoClip[Safaris.Length];
        for (int i = 0; i < Safaris.Length; i++)
        {
            int number = i;
            string name = Safaris[i] + "Safari";
            Button button = Make.Button(name, content, () => gui.OpenExpedition(number));
            ExpeditionProgressIndicator progress = Make.Add<ExpeditionProgressIndicator>("Progress", button.transform);
            progress.ExpeditionNumber = i;
            progress.inactiveIcon = Make.Object("InactiveIcon", progress.transform);
            progress.iconPulse = Make.Inactive("IconPulse", progress.transform);

            gui.expeditionBackgrounds.Add(Make.Sprite(name));
            gui.ExpeditionIntroClips[i] = new VideoClip { name = name + "Intro" };
            GameObject tips = Engine.Prefab(name + "Tips");
            tips.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 2400f);
            Make.Text("Text", tips.transform, "Tips voor de " + Safaris[i].ToLower() + " safari");
            gui.expeditionTips.Add(tips);
        }

        gui.ExpeditionIntroPanel = Make.Inactive("ExpeditionIntroPanel", canvas);
        gui.ExpeditionIntroVideoTexture = Make.Add<RawImage>("IntroVideo", gui.ExpeditionIntroPanel.transform);
        Make.Button("IntroContinueButton", gui.ExpeditionIntroPanel.transform, gui.ContinueFromIntroduction);

        gui.blur = Make.Inactive("Blur", canvas);
        gui.blur.AddComponent<Image>();

        // The log of one safari.
        gui.ExpeditionLogPanel = Make.Inactive("ExpeditionLogPanel", canvas);
        Transform log = gui.ExpeditionLogPanel.transform;
        ExpeditionLog expeditionLog = gui.ExpeditionLogPanel.AddComponent<ExpeditionLog>();
        gui.expeditionBackground = Make.Add<Image>("Background", log);
        Make.Button("BackToSafarisButton", log, gui.OpenSeletionPanel);
        Transform scrollContent = Make.Object("ScrollContent", Make.Object("LogScrollView", log).transform).transform;
        gui.ScrollContent = scrollContent.gameObject;
        gui.expeditionName = expeditionLog.title = Make.Text("Title", scrollContent);
        gui.leftCount = expeditionLog.leftCount = Make.Text("LeftCount", scrollContent);
        gui.rightCount = expeditionLog.rightCount = Make.Text("RightCount", scrollContent);
        Make.Button("TipsButton", scrollContent, gui.OpenTipsPanel);
        Make.Button("ShareButton", scrollContent, gui.ShareLogbook);
        Make.Button("AddInsectButton", scrollContent, gui.AddInsect);
        gui.emptyMessage = Make.Text("EmptyMessage", scrollContent, "Nog geen insecten gezien").gameObject;
        gui.ExpeditionInsectLog = Make.Object("LogContent", scrollContent);
        Make.Object("Bottom", gui.ExpeditionInsectLog.transform);

        GameObject itemPrefab = Engine.Prefab("InsectLogItem");
        itemPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 250f);
        InsectLogItem item = itemPrefab.AddComponent<InsectLogItem>();
        item.insectImage = Make.Add<Image>("Photo", itemPrefab.transform);
        item.insectName = Make.Text("Name", itemPrefab.transform);
        item.insectCount = Make.Text("Count", itemPrefab.transform);
        item.insectSeen = Make.Text("Seen", itemPrefab.transform);
        item.divider = Make.Inactive("Divider", itemPrefab.transform);
        Make.Button("DeleteButton", itemPrefab.transform).onClick.AddListener(item.Delete);
        gui.inSectLogPrefab = itemPrefab;

        gui.deletePopup = Make.Inactive("DeletePopup", canvas);
        Make.Text("Question", gui.deletePopup.transform, "Weet je zeker dat je dit insect wilt verwijderen?");
        Make.Button("ConfirmDeleteButton", gui.deletePopup.transform, gui.DeleteInsectLog);
        Make.Button("CancelDeleteButton", gui.deletePopup.transform, gui.CancelDeletePopup);
        gui.dangerousPopup = Make.Inactive("DangerousPopup", canvas);
        Make.Text("Warning", gui.dangerousPopup.transform, "Let op: ga nooit alleen naar de sloot!");
        Make.Button("DangerousOkButton", gui.dangerousPopup.transform, gui.CloseDangerousPopup);

        gui.TipsPanel = Make.Inactive("TipsPanel", canvas);
        gui.TipsScrollView = Make.Object("TipsScrollView", gui.TipsPanel.transform);
        gui.TipsScrollView.AddComponent<ScrollRect>();
        gui.TipsScrollContent = Make.Object("TipsScrollContent", gui.TipsScrollView.transform);
        Make.Button("CloseTipsButton", gui.TipsPanel.transform, gui.CloseTipsPanel);

        // Adding an insect: a photo (or none), a name, a count.
        gui.AddInsectPanel = Make.Inactive("AddInsectPanel", canvas);
        Make.Button("CameraButton", gui.AddInsectPanel.transform, gui.TakePicture);
        Make.Button("AlbumButton", gui.AddInsectPanel.transform, gui.ChoosePictureFromAlbum);
        Make.Button("SkipPictureButton", gui.AddInsectPanel.transform, gui.SkipPicture);

        gui.NameInsectPanel = Make.Inactive("NameInsectPanel", canvas);
        gui.InsectImage = Make.Add<Image>("InsectImage", gui.NameInsectPanel.transform);
        gui.InsectImage.sprite = Make.Sprite("InsectPlaceholder");
        gui.insectNameInputField = Make.Add<InputField>("InsectNameInput", gui.NameInsectPanel.transform);
        gui.insectNameInputField.gameObject.AddComponent<Button>().onClick.AddListener(gui.PlaySoundSelectInput);
        Make.Button("NameContinueButton", gui.NameInsectPanel.transform, gui.SetInsectName);

        gui.CountInsectPanel = Make.Inactive("CountInsectPanel", canvas);
        gui.InsectCount = Make.Text("InsectCount", gui.CountInsectPanel.transform, "1");
        Make.Button("PlusButton", gui.CountInsectPanel.transform, gui.AddInsectCount);
        Make.Button("MinusButton", gui.CountInsectPanel.transform, gui.SubtractInsectCount);
        Make.Button("SaveButton", gui.CountInsectPanel.transform, gui.SaveInsect);

        gui.SharingPanel = Make.Inactive("SharingPanel", canvas);
        gui.SharingInsectCount = Make.Text("SharingInsectCount", gui.SharingPanel.transform);
        gui.SharingCategoriesCount = Make.Text("SharingCategoriesCount", gui.SharingPanel.transform);
    }
}
