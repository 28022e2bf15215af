/*
 * Sets up the main menu scene at Start. It chooses the carousel item to open on and skips the
 * onboarding animation for returning players. It then loads the profile picture and starts the
 * menu music and ambience.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MainSceneGUIManager : GUIManager {

    public GameObject scrollView;
    public GameObject viewPort;

    public Image profilePicture;
    public Text username;


    private Animator onboardingAnimator;

    private void Start() {
        gameManager.CheckForEvent();

        // CheckForEvent runs first so eventStatus is current. A player who last left from item 1
        // during an event opens on item 2 instead.
        if (gameManager.lastMainSceneItem == 1 && gameManager.eventStatus == GameManager.EventStatus.During) {
            viewPort.GetComponent<MainSceneScroll>().SnapToPosition(2);
        } else {
            viewPort.GetComponent<MainSceneScroll>().SnapToPosition(viewPort.GetComponent<MainSceneScroll>().snapPosition);
        }

        onboardingAnimator = scrollView.GetComponent<Animator>();

        if (gameManager.CheckPlayerHasBeenOnboarded()) // If the player has been onboarded before, move immidiately to main scene
        {
            Vector3 pos = scrollView.GetComponent<RectTransform>().localPosition;
            scrollView.GetComponent<RectTransform>().localPosition = new Vector3(0, pos.y, pos.z);
            // Returning players get the scroll view already at x 0 with the animator off, so the
            // intro animation does not play.
            onboardingAnimator.enabled = false;
        } else // Otherwise set the player to be onboarded
        {
            PlayerPrefs.SetInt(GameManager.PLAYERPREFS_KEY_USERHASBEENONBOARDED, 1);
        }

        // Get profile pic
        loadProfile();
        gameManager.UpdateCounters();

        PlayMusicMain();
        PlaySoundMainAmbience();
    }

    private void loadProfile()
    {
        // First try memory cache
        if (gameManager.GetProfilePicture() != null)
        {
            profilePicture.sprite = gameManager.GetProfilePicture();
        } else if (File.Exists(Application.persistentDataPath + "/profileImage.png")) // Then try persistent storage
        {
            // The file is handed to Utils.AsyncSetTextureToImage with SetProfileTexture as
            // callback. That callback caches the sprite, so later visits take the memory branch.
            Utils.AsyncSetTextureToImage(Application.persistentDataPath + "/profileImage.png", profilePicture, this, false, false, SetProfileTexture);
        }
    }

    private void SetProfileTexture(Texture2D profileTexture, Sprite profileSprite)
    {
        profilePicture.sprite = profileSprite;
        gameManager.CacheProfilePicture(profileSprite);
    }

    public void SetLastMainSceneItem(int number)
    {
        // Start reads this value back to decide which item to open on.
        gameManager.lastMainSceneItem = number;
    }
}
