/*
 * Shows the profile screen. If the picture file exists under the persistent data path, it shows
 * the profile panel with that picture. Otherwise it shows the panel for setting a picture. The
 * picture comes from GameManager's cached sprite when there is one, or else is loaded from the
 * file asynchronously and then cached. Sharing hands the displayed texture to captureManager, and
 * skipping marks the player as having a profile.
 */
using System.IO;
using Strobotnik.GUA.Analytics;
using UnityEngine;
using UnityEngine.UI;


public class ProfileSceneGUIManager : GUIManager
{
    string profileImagePath;

    byte[] profileImageBytes;

    public Texture2D profileImage;

    // Panel profile
    [Header("Panel profile")]

    [SerializeField]
    GameObject panelSetProfilePicture;

    [SerializeField]
    GameObject panelProfile;

    [SerializeField]
    Image panelProfileImage;

    [SerializeField]
    GameObject continueButton;

    [SerializeField]
    GameObject editButton;

    //Profile Sharing
    [Header("Profile Sharing")]
    public GameObject[] gameObjectsToBeDisabledWhileTakingScreenhot;
    public GameObject[] gameObjectsToBeEnabledWhileTakingScreenhot;

    Texture2D imageToSave;

    //Profile Stats
    [Header("Profile Statistics")]
    public Text cardsCollected;
    public Text expeditionsCompleted;
    public Text masksCollected;

    void Start()
    {
        profileImagePath = Application.persistentDataPath + "/profileImage.png";

        // A profile counts as existing only when the PNG file exists. In that case the continue
        // button is hidden too.
        if (CheckProfilePictureExists())
        {
            LoadProfilePicture();
            panelSetProfilePicture.SetActive(false);
            continueButton.SetActive(false);
            panelProfile.SetActive(true);
        }
        else
        {
            panelSetProfilePicture.SetActive(true);
            panelProfile.SetActive(false);
        }
    }

    /// <summary>
    /// Sharing feature
    /// </summary>
	public void ShareProfile()
    {
        gua.sendEventHit("profile", "profile_shared", string.Empty);
        // Shares the texture behind the displayed sprite directly, without taking a new
        // screenshot.
        captureManager.imageToSave = panelProfileImage.sprite.texture;
        captureManager.Share();
    }

    public void PanelSetProfilePictureSkipBtnPressed()
    {
        if(!gameManager.CheckPlayerHasBeenOnboarded())
        {
            gua.sendEventHit("profile", "initial_flow_skipped", string.Empty);
        }
        else
        {
            gua.sendEventHit("profile", "later_flow_skipped", string.Empty);
        }
            
        PlaySoundContinue();
        // Skipping still sets the has-profile flag, so later launches treat the player as having a
        // profile even without a picture.
        PlayerPrefs.SetInt(GameManager.PLAYERPREFS_KEY_USERHASPROFILE, 1);
        GoToMainScene();

    }

    bool CheckProfilePictureExists()
    {
        return File.Exists(profileImagePath);
    }

    void LoadProfilePicture()
    {
        // A cached sprite avoids reloading from disk. MaskSceneGUIManager clears this cache after
        // writing a new picture, so the file load then runs.
        if(gameManager.GetProfilePicture() != null)
        {
            panelProfileImage.sprite = gameManager.GetProfilePicture();
        }
        else
        {
            Utils.AsyncSetTextureToImage(profileImagePath, panelProfileImage, this,false, false, (Texture2D profileTexture, Sprite profileSprite) => SetProfileTexture(profileTexture, profileSprite));
        }

    }

    private void SetProfileTexture(Texture2D profileTexture, Sprite profileSprite)
    {
        // Shows the loaded sprite and caches it in GameManager for the next visit.
        panelProfileImage.sprite = profileSprite;
        gameManager.CacheProfilePicture(profileSprite);
    }

    char MyValidate(char charToValidate){
        // Uppercases the character through a one-character string and returns its first character,
        // so 'a' becomes 'A'.
        charToValidate = charToValidate.ToString().ToUpper().ToCharArray()[0];
        return charToValidate;
    }

}
