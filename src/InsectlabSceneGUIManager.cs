/*
 * Runs the insect lab scene. At Start it decides whether to show the intro video, and each frame
 * it updates a saved-versus-total counter. It can also build a shareable overview of the cards
 * still locked. Sharing spawns one coloured placeholder per locked card, opens the panel holding
 * them, and has the CaptureManager take a screenshot with a chosen set of objects shown and
 * hidden. CloseMissingCardsPanel later removes those placeholders.
 */
using Analytics = Strobotnik.GUA.Analytics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InsectlabSceneGUIManager : GUIManager
{
    public Text topText;

    [SerializeField]
    private GameObject onboardingPanel;

    public StreamVideo videoPlayer;

    private GameObject[] cards;
    [SerializeField]
    private GameObject popupMissingCards;
    [SerializeField]
    private Transform missingCardsContainer;
    [SerializeField]
    private GameObject missingCardPrefab;
    [SerializeField]
    private GameObject missingCardPanel;

    [SerializeField]
    private GameObject[] goToBeDisabled;
    [SerializeField]
    private GameObject[] goToBeEnabled;

    private void Start()
    {
        // If we are coming from the scanner, skip the onboarding
        if (gameManager.previousScene == "ScanScene")
        {
            // previousScene was set by GUIManager just before the scene switch, so it names the
            // scene the player left.
            onboardingPanel.SetActive(false);
            videoPlayer.StopVideo();
        }

        // If it has already been shown or is skipped, don't play it again
        if (gameManager.previousScene == "ScanScene" || gameManager.CheckIfVideoIsShownBefore("Insectlab_Intro"))
        {
            ContinueFromOnBoarding();
        } else
        {
            // Reached only when not coming from the scanner and the intro was never marked as
            // shown. The video music plays, and the main music and ambience are stopped until
            // ContinueFromOnBoarding runs.
            PlayMusicFreek();
        }
    }

    public void Update()
    {
        if (topText != null)
        {
            // Rebuilt every frame from the saved-insect count and the size of the card database.
            topText.text = "Gespaard: " + gameManager.insectCountTotal + " / " + gameManager.db.cards.Count;
        }
    }

    public void ContinueFromOnBoarding()
    {
        onboardingPanel.SetActive(false);
        videoPlayer.StopVideo();
        // Saving this flag is what makes CheckIfVideoIsShownBefore in Start skip the intro on
        // later visits.
        gameManager.UpdateVideoShownStatus("Insectlab_Intro", true);

        StopMusicFreek();
        PlayMusicMain();
        PlaySoundMainAmbience();
    }

    public void GenerateMissingCards()
    {
        Color color;
        int counter = 0;

        List<Insect> cardCollection = gameManager.db.cards;

        for (int i = 0; i < gameManager.db.cards.Count; i++)
        {
            if (!cardCollection[i].unlocked)
            {
                GameObject newMissingCard = Instantiate(missingCardPrefab, missingCardsContainer);
                // Each category maps to a fixed RGB colour given in 0-255 units; unknown
                // categories fall back to the "in huis" colour.
                switch (cardCollection[i].category)
                {
                    case "in huis":
                        color = new Color(MapColorValue(170), MapColorValue(158), MapColorValue(59));
                        break;
                    case "tuin & balkon":
                        color = new Color(MapColorValue(140), MapColorValue(146), MapColorValue(199));
                        break;
                    case "akker":
                        color = new Color(MapColorValue(111), MapColorValue(198), MapColorValue(213));
                        break;
                    case "boomgaard":
                        color = new Color(MapColorValue(241), MapColorValue(149), MapColorValue(183));
                        break;
                    case "in de kas":
                        color = new Color(MapColorValue(16), MapColorValue(187), MapColorValue(239));
                        break;
                    case "sloot":
                        color = new Color(MapColorValue(236), MapColorValue(104), MapColorValue(55));
                        break;
                    case "bos & hei":
                        color = new Color(MapColorValue(213), MapColorValue(89), MapColorValue(142));
                        break;
                    case "buitenland":
                        color = new Color(MapColorValue(162), MapColorValue(198), MapColorValue(23));
                        break;
                    case "zeldzaam":
                        color = new Color(MapColorValue(239), MapColorValue(125), MapColorValue(88));
                        break;
                    case "nepinsecten":
                        color = new Color(MapColorValue(107), MapColorValue(145), MapColorValue(141));
                        break;
                    default:
                        color = new Color(MapColorValue(170), MapColorValue(158), MapColorValue(59));
                        break;
                }

                newMissingCard.GetComponent<Image>().color = color;
                // Labels come from the list position, not the card id: the third entry shows "3.1"
                // and "3.2".
                newMissingCard.GetComponentInChildren<Text>().text = (i + 1) + ".1\n" + (i + 1) + ".2";

                // Position the cards in rows of 5, adjust position to fit indexes and spacing
                Vector2 cardPosition = new Vector2(100 + (120 * (counter % 5)), 0 + (-120 * (counter / 5)));
                // counter advances only for locked cards, so the grid has no gaps. The 8th missing
                // card (counter 7) lands at column 2, row 1, which is x 340, y -120.
                newMissingCard.transform.localPosition = new Vector3(cardPosition.x, cardPosition.y, 0);

                counter++;
            }
        }
    }

    public void ShareMissingCards()
    {
        Analytics.gua.sendEventHit("collection", "shared_missing_cards_list", "", -1);
        SoundManager.instance.PlaySound("ShareWithYourFriends");

        // Placeholders are spawned and their panel shown before the capture is requested. The
        // panel stays open afterwards until CloseMissingCardsPanel closes it.
        GenerateMissingCards();
        missingCardPanel.SetActive(true);
        
        captureManager.gameObjectsToBeEnabledWhileTakingScreenhot = goToBeEnabled;
        captureManager.gameObjectsToBeDisabledWhileTakingScreenhot = goToBeDisabled;
        captureManager.CaptureScreenshot(true);
        PopupMissingCardsClose();
    }

    public void CloseMissingCardsPanel()
    {
        missingCardPanel.SetActive(false);

        // Destroying the spawned placeholders means the next share builds a fresh grid instead of
        // stacking a second set on top.
        foreach (Transform spawnedMissingCard in missingCardsContainer)
        {
            Destroy(spawnedMissingCard.gameObject);
        }

        SoundManager.instance.PlaySound("BackButtonFast");
    }

    public void PopupMissingCardsOpen()
    {
        popupMissingCards.SetActive(true);
        SoundManager.instance.PlaySound("ShareWithYourFriends");
    }

    public void PopupMissingCardsClose()
    {
        popupMissingCards.SetActive(false);
        SoundManager.instance.PlaySound("BackButtonFast");
    }

    private float MapColorValue(int val)
    {
        // Converts a 0-255 channel to Unity's 0-1 range, e.g. 170 becomes about 0.667.
        return (float)val / 255;
    }

}
