using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The AR scan screen: the AR camera, three image targets (cards 1 to 3) with their insects, the
/// insect controls, the unlock animation and photo or video capture with preview, save and share.
/// </summary>
public static class ScanScene
{
    public static void Build()
    {
        GameObject arCamera = Make.Object("ARCamera");
        arCamera.tag = "MainCamera";
        Camera camera = arCamera.AddComponent<Camera>();
        arCamera.AddComponent<AudioListener>();
        arCamera.AddComponent<CameraFocusController>();
        // Its Start moves it under the camera.
        ReverbManager reverb = Make.Add<ReverbManager>("ReverbManager");
        reverb.masterMixer = new AudioMixer { name = "MasterMixer" };
        reverb.reverbZones = new[] { Zone("Outside", "OutsideSend"), Zone("Room", "RoomSend") };
        reverb.startingReverbZone = reverb.reverbZones[0];

        Transform canvas = Make.Object("ScanSceneCanvas").transform;
        canvas.tag = "SceneManager";
        canvas.gameObject.AddComponent<CanvasScaler>();
        ScanSceneGUIManager gui = canvas.gameObject.AddComponent<ScanSceneGUIManager>();
        ScanSceneManager manager = Make.Add<ScanSceneManager>("ScanSceneManager");
        manager.scanSceneGUIManager = gui;
        gui.scanSceneManager = manager;
        Make.Object("ImageTargetManager").AddComponent<ImageTargetManager>();

        gui.unlockPrefab = Engine.Prefab("UnlockCard");
        UnlockHandler unlock = gui.unlockPrefab.AddComponent<UnlockHandler>();
        unlock.animator = gui.unlockPrefab.AddComponent<Animator>();
        unlock.animator.AddState("Unlock", "unlock", 2.5f);
        unlock.animator.enabled = false;
        unlock.leftImage = Make.Add<Image>("LeftImage", gui.unlockPrefab.transform);
        unlock.rightImage = Make.Add<Image>("RightImage", gui.unlockPrefab.transform);
        unlock.insectName = Make.Text("InsectName", gui.unlockPrefab.transform);

        gui.panelLoading = Make.Inactive("PanelLoading", canvas);
        gui.scannerUI = Make.Object("ScannerUI", canvas);
        gui.panelScanner = Make.Object("PanelScanner", gui.scannerUI.transform);
        gui.popup = Make.Inactive("Popup", canvas);
        Make.Button("ClosePopupButton", gui.popup.transform, () => gui.popup.SetActive(false));

        GameObject ui = Make.Object("UI", canvas);
        gui.topText = Make.Text("TopText", ui.transform);
        Make.Button("BackButton", ui.transform, gui.GoToPreviousScene).onClick.AddListener(gui.PlaySoundBackPressed);
        gui.sliderScale = Make.Inactive("SliderScale", ui.transform).AddComponent<Slider>();
        gui.sliderScale.maxValue = 3f;
        gui.sliderScale.minValue = 0.1f;
        gui.sliderScale.value = 1f;
        gui.buttonSpecialMove = Control("ButtonSpecialMove", ui.transform, gui.buttonPressedSpecialMove);
        gui.buttonSlowMotion = Control("ButtonSlowMotion", ui.transform, gui.buttonPressedSlowMotion);
        gui.buttonSlowMotion.gameObject.AddComponent<Image>();
        gui.spriteSlowMotionDefault = Make.Sprite("SlowMotionDefault");
        gui.spriteSlowMotionActive = Make.Sprite("SlowMotionActive");
        gui.joystick = Make.Inactive("Joystick", ui.transform);
        gui.buttonFaceMask = Control("ButtonFaceMask", ui.transform, gui.buttonPressedFaceMask);
        gui.buttonReset = Control("ButtonReset", ui.transform, gui.buttonPressedReset);
        CaptureButton record = Make.Add<CaptureButton>("RecordButton", ui.transform);
        Make.Set(record, "guiManager", gui);
        Make.Set(record, "indicator", Make.Add<Image>("Ring", record.transform));
        gui.panelExplanation = Make.Object("PanelExplanation", canvas);
        Make.Button("CloseExplanationButton", gui.panelExplanation.transform, gui.buttonPressedCloseExplanation);

        // The photo hides the controls and shows the watermark.
        gui.gameObjectsToBeDisabledWhileTakingScreenhotPhoto = new[] { ui };
        gui.gameObjectsToBeEnabledWhileTakingScreenhotPhoto = new[] { Make.Inactive("Watermark", canvas) };
        Make.Set(gui, "captureCamera", camera);

        // One object, beside the preview panel, is both the video panel and the player's object:
        // the player starts while the panel is still closed, and a video after a photo shows it.
        GameObject previewVideo = Make.Inactive("PreviewVideo", canvas);
        GameObject preview = Make.Inactive("PanelPreview", canvas);
        Image previewImage = Make.Add<Image>("PreviewImage", preview.transform);
        StreamVideo stream = Make.Video(previewVideo, previewVideo.transform, "VideoImage");
        Make.Button("SaveButton", preview.transform, gui.SaveToGallery);
        Make.Button("ShareButton", preview.transform, gui.Share);
        Make.Button("ClosePreviewButton", preview.transform, gui.PanelPreviewDisable);
        GameObject saved = Make.Inactive("SaveNotice", preview.transform);
        Make.Set(gui, "panelPreview", preview);
        Make.Set(gui, "panelPreviewVideo", previewVideo);
        Make.Set(gui, "videoPlayer", stream.videoPlayer);
        Make.Set(gui, "videoPlayerGO", previewVideo);
        Make.Set(gui, "panelPreviewImage", previewImage);
        Make.Set(gui, "panelSaveNotification", saved);

        // Card 1: scale, special move, slow motion. Card 2: joystick walk and a special move that
        // brings the second voice over. Card 3: scale and the beetle mask.
        InsectController one = Target(1, manager, 5, 15, "Idle", "SpecialMove");
        one.scaleFlag = one.specialMoveAnimationFlag = one.slowMotionFlag = true;
        InsectController two = Target(2, manager, 3, 10, "Idle", "SpecialMove", "JoystickTakeOff", "JoystickMoving");
        two.joystickWalkFlag = two.specialMoveAnimationFlag = two.secondVoiceOverAfterSpecialMove = true;
        InsectController three = Target(3, manager, 4, 12, "Idle");
        three.scaleFlag = three.maskFlag = true;
        three.maskID = GameManager.Masks.Beetle;
    }

    static ReverbManager.ReverbZone Zone(string name, string parameter)
    {
        return new ReverbManager.ReverbZone { name = name, exposedParameterName = parameter, entryPortals = new BoxCollider[0] };
    }

    static Button Control(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Make.Button(name, parent, onClick);
        button.gameObject.SetActive(false);
        return button;
    }

    // An image target "00<n>_Insect<n>" whose first child is its insect (hidden until tracked),
    // with voice overs VO_Insect<n>_1 and _2 and the sounds Insect<n>_<kind> on its sound target.
    static InsectController Target(int n, ScanSceneManager manager, int firstVoiceOver, int secondVoiceOver, params string[] sounds)
    {
        GameObject target = Make.Object("00" + n + "_Insect" + n);
        target.AddComponent<Vuforia.ImageTargetBehaviour>();
        target.AddComponent<CustomTrackableEventHandler>().scanSceneManager = manager;
        GameObject insect = Make.Inactive("Insect" + n, target.transform);
        InsectController controller = insect.AddComponent<InsectController>();
        controller.voiceOverClips = new[] { Clip("VO_Insect" + n + "_1"), Clip("VO_Insect" + n + "_2") };
        controller.voiceOverTimings = new[] { firstVoiceOver, secondVoiceOver };
        controller.insectSoundTargetTransform = Make.Object("SoundTarget", insect.transform).transform;
        foreach (string kind in sounds)
            Make.Set(controller, "insectSound" + kind, Resources.Load<Sound>("Audio/Containers/Sound/SFX/Insects/Insect" + n + "_" + kind));

        Animator animator = Make.Add<Animator>("Model", insect.transform);
        animator.AddState("Idle", "idle", 2f, ScriptableObject.CreateInstance<IdleStateMachineBehaviour>());
        // Walking loops while the stick is held: a long clip stands for the loop.
        animator.AddState("Walk", "walk", 600f, ScriptableObject.CreateInstance<MovingStateMachineBehaviour>());
        animator.AddState("SpecialMove", "special", 2f, ScriptableObject.CreateInstance<SpecialMoveStateMachineBehaviour>());
        animator.AddTransition("StartWalking", "Idle", "Walk");
        animator.AddTransition("StopWalking", "Walk", "Idle");
        animator.AddTransition("SpecialMoveTrigger", "Idle", "SpecialMove");
        return controller;
    }

    static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }
}
