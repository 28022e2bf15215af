/*
 * Base class for the scene UI scripts. On Awake it finds the SceneController, takes the
 * GameManager and CaptureManager from that same object, and picks a canvas reference resolution
 * from the device's screen size. Each navigation method stores the active scene name in the shared
 * GameManager before asking the SceneController to switch, so the next scene can see where the
 * player came from. The music and ambience methods keep two flags on the GameManager so a track
 * already playing is not started again from another scene.
 */
using Strobotnik.GUA;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Private, so subclasses reach the SceneController only through the public methods below.
    /// </summary>
    private SceneController _sceneController;
    protected GameManager gameManager;
    public CaptureManager captureManager;

    public CanvasScaler canvasScaler;

    private void Awake()
    {
        _sceneController = FindObjectOfType<SceneController>(); // This is quite heavy, so we just find it once and grab the info we need

        // Both managers are read from the SceneController's own GameObject, so they must sit on it
        // as components.
        if (_sceneController != null)
        {
            gameManager = _sceneController.GetComponent<GameManager>();
            captureManager = _sceneController.GetComponent<CaptureManager>();
        }        

        canvasScaler = GetComponent<CanvasScaler>();

        if (canvasScaler != null)
        {
            // Screens over 7 inches diagonal, such as a 10-inch tablet, get 1280x720; anything up
            // to 7 inches gets 800x600.
            if (Utils.DeviceDiagonalSizeInInches() > 7)
            {
                canvasScaler.referenceResolution = new Vector2(1280f, 720f);
            } else
            {
                canvasScaler.referenceResolution = new Vector2(800f, 600f);
            }
        }
    }

    public void StartLoadingScreen()
    {
        _sceneController.StartLoadingScreen();
    }

    public void DestroyLoadingScreen()
    {
        _sceneController.DestroyLoadingScreen();
    }

    public void GoToProfileScene()
    {
        // The name must be read before the switch, while the current scene is still the active
        // one.
        SetPreviousScene();
        _sceneController.GoToProfileScene();
    }

    public void GoToMainScene()
    {
        SetPreviousScene();
        _sceneController.GoToMainScene();
    }

    public void GoToExpeditionsScene()
    {
        SetPreviousScene();
        _sceneController.GoToExpeditionsScene();
    }

    public void GoToInsectlabScene()
    {
        SetPreviousScene();
        _sceneController.GoToInsectlabScene();
    }

    public void GoToMaskScene()
    {
        SetPreviousScene();
        _sceneController.GoToMaskScene();
        SoundManager.instance.PlaySound("CameraOpenButton");
    }
    public void GoToScanScene()
    {
        SetPreviousScene();
        _sceneController.GoToScanScene();
        SoundManager.instance.PlaySound("ScanButton");
    }

    public void GoToBeeCountScene()
    {
        SetPreviousScene();
        _sceneController.GoToBeeCountScene();
    }

    public void GoToAboutScene()
    {
        SetPreviousScene();
        _sceneController.GoToAboutScene();
    }

    public void PlaySoundContinue()
    {
        SoundManager.instance.PlaySound("ContinueButton");
    }

    public void PlaySoundBackPressed()
    {
        SoundManager.instance.PlaySound("BackButton");
    }

    public void PlaySoundBackPressedFast()
    {
        SoundManager.instance.PlaySound("BackButtonFast");
    }

    public void PlayMusicFreek()
    {
        MusicManager.instance.PlayMusic("FreekVideo");

        // The flags are cleared so that PlayMusicMain and PlaySoundMainAmbience start these tracks
        // again later instead of treating them as still playing.
        if (gameManager.mainMusicIsPlaying)
        {
            StopMusicMain();
            gameManager.mainMusicIsPlaying = false;
        }

        if (gameManager.mainAmbienceIsPlaying)
        {
            StopSoundMainAmbience();
            gameManager.mainAmbienceIsPlaying = false;
        }
    }

    public void StopMusicFreek()
    {
        MusicManager.instance.StopMusic("FreekVideo");
    }

    public void PlayMusicMain()
    {
        // The flag lives on the GameManager, so a track started in one scene is not started twice
        // when another scene calls this again.
        if (!gameManager.mainMusicIsPlaying)
        {
            MusicManager.instance.PlayMusic("MainMenu");
            gameManager.mainMusicIsPlaying = true;
        }
    }


    public void StopMusicMain()
    {
        MusicManager.instance.StopMusic("MainMenu");
        gameManager.mainMusicIsPlaying = false;
    }

    public void PlaySoundMainAmbience()
    {
        if (!gameManager.mainAmbienceIsPlaying)
        {
            SoundManager.instance.PlaySound("MainMenuAmbience");
            gameManager.mainAmbienceIsPlaying = true;
        }
    }

    public void StopSoundMainAmbience()
    {
        SoundManager.instance.StopSound("MainMenuAmbience");
        gameManager.mainAmbienceIsPlaying = false;
    }

    private void SetPreviousScene()
    {
        gameManager.previousScene = SceneManager.GetActiveScene().name;
    }
}
