using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The first scene: the kept GameManager object, and the start screen with the permission flow.
/// </summary>
public static class OnboardingScene
{
    public static void Build()
    {
        GameObject manager = Make.Object("GameManager");
        GameObject loading = Engine.Prefab("LoadingScreenCanvas");
        LoadingScript loadingScript = loading.AddComponent<LoadingScript>();
        loadingScript.loadingBar = Make.Add<Image>("LoadingBar", loading.transform);
        loadingScript.loadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 40f);
        loadingScript.Bee = Make.Add<Image>("Bee", loading.transform).gameObject;
        Make.Set(manager.AddComponent<SceneController>(), "loadingScreenCanvas", loading);
        manager.AddComponent<GameManager>();
        manager.AddComponent<DatabaseController>();
        manager.AddComponent<CaptureManager>();
        manager.AddComponent<DontDestroyOnLoad>();
        GameObject attenuation = Engine.Prefab("DefaultAttenuation");
        attenuation.AddComponent<AudioSource>();
        manager.AddComponent<SoundManager>().defaultAttenuation = attenuation;
        manager.AddComponent<MusicManager>();

        Transform canvas = Make.Object("OnboardingCanvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        GameObject background = Make.Object("Background", canvas);
        background.AddComponent<AspectRatioFitter>();
        background.AddComponent<BackgroundScaleScript>();
        OnboardingGUIManager gui = canvas.gameObject.AddComponent<OnboardingGUIManager>();

        GameObject start = Make.Inactive("PanelStartScreen", canvas);
        StreamVideo video = Make.Video(Make.Object("StartVideo", start.transform), start.transform, "VideoImage", "FreekIntro");
        Make.Button("StartButton", start.transform, gui.PanelStartScreenPressed);

        GameObject alert = Make.Inactive("PanelCameraPermissionAlert", canvas);
        Text permissionText = Make.Text("PermissionText", alert.transform);
        Make.Button("AllowButton", alert.transform, gui.RequestCameraPermission);

        GameObject denied = Make.Inactive("PanelCameraPermissionDeniedAlert", canvas);
        Text deniedText = Make.Text("PermissionDeniedText", denied.transform);
        RawImage deniedVideo = Make.Add<RawImage>("DeniedVideoImage", denied.transform);
        Make.Button("SettingsButton", denied.transform, gui.GoToPermissionSettings);

        Make.Set(gui, "panelCameraPermissionAlert", alert);
        Make.Set(gui, "panelCameraPermissionDeniedAlert", denied);
        Make.Set(gui, "panelStartScreen", start);
        Make.Set(gui, "videoPlayer", video);
        Make.Set(gui, "videoTextureDenied", deniedVideo);
        Make.Set(gui, "videoDenied", new VideoClip { name = "PermissionDenied" });
        Make.Set(gui, "permissionText", permissionText);
        Make.Set(gui, "permissionDeniedText", deniedText);

        Make.Object("ObbExtractor").AddComponent<ObbExtractor>();
    }
}
