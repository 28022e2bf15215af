using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The insect lab: the collection's rows by category, the card carousel with its category bar,
/// the onboarding video and the shareable list of missing cards.
/// </summary>
public static class InsectlabScene
{
    static readonly string[] Categories = { "in huis", "tuin & balkon", "akker", "boomgaard", "in de kas", "sloot", "bos & hei", "buitenland", "zeldzaam", "nepinsecten" };

    public static void Build()
    {
        Transform canvas = Make.Object("InsectlabCanvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        InsectlabSceneGUIManager gui = canvas.gameObject.AddComponent<InsectlabSceneGUIManager>();
        gui.topText = Make.Text("TopText", canvas);
        GameObject back = Make.Button("BackButton", canvas, gui.GoToMainScene).gameObject;
        back.GetComponent<Button>().onClick.AddListener(gui.PlaySoundBackPressed);
        GameObject scan = Make.Button("ScanButton", canvas, gui.GoToScanScene).gameObject;
        GameObject missing = Make.Button("MissingCardsButton", canvas, gui.PopupMissingCardsOpen).gameObject;

        // The rows: one per category, each a nested scroll view of its cards.
        GameObject rowsView = Make.Object("CollectionScrollView", canvas);
        rowsView.AddComponent<ScrollRect>();
        GameObject content = Make.Object("Content", Make.Object("Viewport", rowsView.transform).transform);
        GameObject rows = Make.Object("CategoryRows", content.transform);
        GameObject card = Engine.Prefab("Card");
        card.GetComponent<RectTransform>().sizeDelta = new Vector2(250f, 350f);
        Make.Add<Image>("Image", card.transform);
        card.AddComponent<CardStatus>().lockImage = Make.Add<Image>("Cover", card.transform).gameObject;
        GameObject category = Engine.Prefab("Category");
        category.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 420f);
        category.AddComponent<ScrollRectNested>();
        category.AddComponent<InsectlabCategory>().categoryTitle = Make.Text("Title", category.transform);
        Make.Object("CategoryCards", Make.Object("CategoryViewport", category.transform).transform);
        CardRowGenerator generator = rowsView.AddComponent<CardRowGenerator>();
        Make.Set(generator, "categoryRows", rows);
        Make.Set(generator, "insectCategories", content);
        Make.Set(generator, "insectLabScrollview", rowsView);
        Make.Set(generator, "cardPrefab", card);
        Make.Set(generator, "categoryPrefab", category);

        // The carousel of all cards, spawned from the card art, and the category bar kept in step.
        GameObject cardsView = Make.Object("CardsScrollView", canvas);
        cardsView.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 900f);
        GameObject carousel = Make.Object("CardCarousel", cardsView.transform);
        Transform cards = Make.Object("CardCarouselContent", carousel.transform).transform;
        GameObject plaatje = Engine.Prefab("InsectCard");
        Numbered("Plaatje", plaatje.transform);
        Numbered("PlaatjeCover", plaatje.transform);
        Make.Text("InsectName", plaatje.transform);
        plaatje.AddComponent<CardStatus>();
        InsectPlaatjesGenerator plaatjes = carousel.AddComponent<InsectPlaatjesGenerator>();
        Make.Set(plaatjes, "cardPrefab", plaatje);
        Make.Set(plaatjes, "container", cards);
        InsectlabSceneScroll cardScroll = carousel.AddComponent<InsectlabSceneScroll>();
        Snap(cardScroll, cards, 600f, 50f);
        Make.Set(cardScroll, "scrollRect", cardsView.AddComponent<ScrollRect>());

        GameObject barView = Make.Object("CategoryBarView", canvas);
        barView.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 150f);
        GameObject bar = Make.Object("CategoryBar", barView.transform);
        Transform barContent = Make.Object("CategoryBarContent", bar.transform).transform;
        InsectlabCategoriesScroll barScroll = bar.AddComponent<InsectlabCategoriesScroll>();
        foreach (string name in Categories)
        {
            Image item = Make.Add<Image>(name, barContent);
            item.sprite = Resources.Load<Sprite>("Categories/" + name);
            item.gameObject.AddComponent<Button>().onClick.AddListener(barScroll.PlayCategorySelectSound);
        }
        Snap(barScroll, barContent, 300f, 20f);
        barScroll.CardScroll = cardScroll;
        Make.Set(cardScroll, "categoryScroll", barScroll);

        // The onboarding video, shown on the first visit.
        GameObject onboarding = Make.Object("PanelOnboarding", canvas);
        StreamVideo video = Make.Video(Make.Object("OnboardingVideo", onboarding.transform), onboarding.transform, "VideoImage", "InsectlabIntro");
        Make.Button("ContinueButton", onboarding.transform, gui.ContinueFromOnBoarding);
        gui.videoPlayer = video;
        Make.Set(gui, "onboardingPanel", onboarding);

        // Missing cards: the popup that offers to share, and the list that is captured.
        GameObject popup = Make.Inactive("PopupMissingCards", canvas);
        Make.Button("ShareButton", popup.transform, gui.ShareMissingCards);
        Make.Button("CloseButton", popup.transform, gui.PopupMissingCardsClose);
        GameObject panel = Make.Inactive("MissingCardsPanel", canvas);
        GameObject title = Make.Text("CaptureTitle", panel.transform, "Deze insecten mis ik nog").gameObject;
        title.SetActive(false);
        GameObject close = Make.Button("ClosePanelButton", panel.transform, gui.CloseMissingCardsPanel).gameObject;
        // The tiles are made before the panel shows, so their container stays active outside it.
        Transform container = Make.Object("MissingCardsContainer", canvas).transform;
        GameObject tile = Engine.Prefab("MissingCard");
        tile.AddComponent<Image>();
        Make.Text("Numbers", tile.transform);
        Make.Set(gui, "popupMissingCards", popup);
        Make.Set(gui, "missingCardsContainer", container);
        Make.Set(gui, "missingCardPrefab", tile);
        Make.Set(gui, "missingCardPanel", panel);
        Make.Set(gui, "goToBeDisabled", new[] { back, scan, missing, close });
        Make.Set(gui, "goToBeEnabled", new[] { title });
    }

    static void Numbered(string name, Transform parent)
    {
        Image image = Make.Add<Image>(name, parent);
        Make.Text("NumberLeft", image.transform);
        Make.Text("NumberRight", image.transform);
    }

    static void Snap(ScrollSnap snap, Transform content, float itemWidth, float spaceBetween)
    {
        Make.Set(snap, "contentContainer", content.GetComponent<RectTransform>());
        Make.Set(snap, "itemWidth", itemWidth);
        Make.Set(snap, "spaceBetween", spaceBetween);
    }
}
