using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: the carousel of the collection, the safaris and the bee count, with its signs.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        Transform canvas = Make.Object("MainCanvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        GameObject scrollView = Make.Object("ScrollView", canvas);
        scrollView.AddComponent<Animator>();
        GameObject viewPort = Make.Object("ViewPort", scrollView.transform);
        viewPort.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 800f);
        Transform content = Make.Object("Content", viewPort.transform).transform;

        // The carousel's Start must set up its items before the menu's Start snaps to one.
        MainSceneScroll scroll = viewPort.AddComponent<MainSceneScroll>();
        MainSceneGUIManager gui = canvas.gameObject.AddComponent<MainSceneGUIManager>();
        gui.scrollView = scrollView;
        gui.viewPort = viewPort;
        Make.Set(scroll, "contentContainer", content.GetComponent<RectTransform>());
        Make.Set(scroll, "itemWidth", 500f);
        Make.Set(scroll, "spaceBetween", 50f);
        scroll.snapPosition = 1;
        Make.Button("Insectenverzameling", content, () => { gui.SetLastMainSceneItem(0); gui.GoToInsectlabScene(); });
        Make.Button("Insectensafari", content, () => { gui.SetLastMainSceneItem(1); gui.GoToExpeditionsScene(); });
        Make.Button("Bijentelling", content, () => { gui.SetLastMainSceneItem(2); gui.GoToBeeCountScene(); });
        // Each item button's second listener plays the "go to" sound through the canvas's trigger.
        SoundTriggerFromUIButton sounds = canvas.gameObject.AddComponent<SoundTriggerFromUIButton>();
        foreach (Transform item in content) item.GetComponent<Button>().onClick.AddListener(() => sounds.PlaySound("ContinueButtonGaNaar"));

        scroll.signs = Make.Object("Signs", canvas);
        scroll.bigSignText = Make.Text("BigSign", scroll.signs.transform);
        scroll.smallSignText = Make.Text("SmallSign", scroll.signs.transform);
        scroll.beeCountWidget = Make.Inactive("BeeCountWidget", canvas);
        EventGUIManager countdown = scroll.beeCountWidget.AddComponent<EventGUIManager>();
        countdown.days = Number("Days", scroll.beeCountWidget.transform, "Dagen");
        countdown.hours = Number("Hours", scroll.beeCountWidget.transform, "Uur");
        countdown.minutes = Number("Minutes", scroll.beeCountWidget.transform, "Min");
        countdown.seconds = Number("Seconds", scroll.beeCountWidget.transform, "Sec");

        gui.profilePicture = Make.Add<Image>("ProfilePicture", canvas);
        Make.Button("ProfileButton", gui.profilePicture.transform, gui.GoToProfileScene);
        gui.username = Make.Text("Username", canvas);
        Make.Button("ScanButton", canvas, gui.GoToScanScene);
        Make.Button("AboutButton", canvas, gui.GoToAboutScene);
    }

    static Text Number(string name, Transform parent, string label)
    {
        Text number = Make.Text(name, parent, "0");
        Make.Text("Label", number.transform, label);
        return number;
    }
}
