/*
 * Loads each app scene by name through one coroutine, optionally under a loading screen that
 * survives the scene switch. Awake keeps the first SceneController GameObject in the static field
 * and destroys later copies. Only the mask and scan scenes get the loading screen, which remains
 * until DestroyLoadingScreen is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    private static GameObject gameManager;

    [SerializeField] private GameObject loadingScreenCanvas;
    private GameObject activeLoadingScreen;

    private void Awake()
    {
        if (gameManager == null)
        {
            gameManager = this.gameObject;
        } else
        {   
            Destroy(this.gameObject);
        }
    }

    public void StartLoadingScreen()
    {
        // DontDestroyOnLoad keeps the canvas alive through the Single-mode load.
        activeLoadingScreen = Instantiate(loadingScreenCanvas);
        activeLoadingScreen.transform.SetAsLastSibling();
        DontDestroyOnLoad(activeLoadingScreen);
    }

    public void DestroyLoadingScreen()
    {
        Destroy(activeLoadingScreen);
    }

    public void GoToProfileScene()
    {
        StartCoroutine(LoadNewScene("ProfileScene") );
    }
    public void GoToMainScene()
    {
        StartCoroutine(LoadNewScene("MainScene") );
    }
    public void GoToInsectlabScene()
    {
        StartCoroutine(LoadNewScene("InsectlabScene") );
    }
    public void GoToExpeditionsScene()
    {
        StartCoroutine(LoadNewScene("ExpeditionsScene"));
    }
    public void GoToMaskScene()
    {
        StartLoadingScreen();
        StartCoroutine(LoadNewScene("MaskScene") );
    }
    public void GoToScanScene()
    {
        StartLoadingScreen();
        StartCoroutine(LoadNewScene("ScanScene") );
    }
    public void GoToBeeCountScene()
    {
        StartCoroutine(LoadNewScene("BeeCountScene") );
    }
    public void GoToAboutScene()
    {
        StartCoroutine(LoadNewScene("AboutScene") );
    }


    private System.Collections.IEnumerator LoadNewScene(string sceneName)
    {
        // Leaving the mask scene shuts down the tracker plugin before the next scene loads.
        if (SceneManager.GetActiveScene().name == "MaskScene")
        {
            ULSTrackerForUnity.Plugins.ULS_UnityTrackerTerminate();
        }

        // Single mode replaces the current scene. The loop then runs once per frame until loading
        // is done, pushing progress to the loading screen and keeping it on top.
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);

        while (!async.isDone)
        {
            if (activeLoadingScreen != null)
            {
                activeLoadingScreen.GetComponent<LoadingScript>().UpdateProgress(async.progress);
                activeLoadingScreen.SetActive(false); // hack to circumvent unity UI rebuild issue.
                activeLoadingScreen.transform.SetAsLastSibling();
                activeLoadingScreen.SetActive(true);
            }
            yield return null;
        }
    }
}
