using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The mask camera screen: the face tracker's background quad and anchors, the mask carousel in
/// the order of GameManager.Masks, the capture button, and the photo, video and profile previews.
/// </summary>
public static class MaskScene
{
    public static void Build()
    {
        // The tracker's scene: the camera background quad (MaskScript, internal to the game) under
        // the orthographic camera, the face mesh on the 2D anchor, the mask models on the 3D one.
        GameObject orth = Make.Object("OrthCamera");
        Camera orthCamera = orth.AddComponent<Camera>();
        GameObject quad = Make.Object("CameraBackground", Make.Object("BackgroundParent", orth.transform).transform);
        quad.AddComponent<MeshRenderer>();
        Component script = quad.AddComponent(typeof(GameManager).Assembly.GetType("MaskScript"));
        GameObject anchor2d = Make.Object("Anchor2D", orth.transform);
        GameObject faceMask = Make.Inactive("FaceMask", anchor2d.transform);
        faceMask.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new Vector3[30] };
        faceMask.AddComponent<MeshRenderer>();

        GameObject ar = Make.Object("ARCamera");
        Camera arCamera = ar.AddComponent<Camera>();
        GameObject anchor3d = Make.Inactive("Anchor3D", ar.transform);
        Transform helmet = Make.Object("Helmet", anchor3d.transform).transform;
        string[] masks = Enum.GetNames(typeof(GameManager.Masks));
        GameObject[] models = new GameObject[masks.Length];
        Texture2D[] textures = new Texture2D[masks.Length];
        for (int i = 0; i < masks.Length; i++)
        {
            models[i] = Make.Inactive(masks[i] + "Model", helmet);
            textures[i] = new Texture2D(4, 4) { name = masks[i] + "Texture" };
        }
        Transform headPlane = Make.Object("HeadPlane", ar.transform).transform;
        GUITexture background = Make.Add<GUITexture>("BackgroundTexture");
        GameObject captureCamera = Make.Object("CaptureCamera");
        captureCamera.AddComponent<Camera>();
        captureCamera.AddComponent<AudioListener>();

        Transform canvas = Make.Object("MaskCanvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        MaskSceneGUIManager gui = canvas.gameObject.AddComponent<MaskSceneGUIManager>();
        gui.beeOverlay = Make.Inactive("BeeOverlay", canvas);
        gui.beeCount = Make.Text("BeeCount", gui.beeOverlay.transform);
        GameObject watermark = Make.Inactive("Watermark", canvas);
        GameObject profileFrame = Make.Inactive("ProfileFrame", canvas);

        // The carousel: its viewport width is its parent's; items are buttons to BtnPressed.
        gui.maskSelection = Make.Object("MaskSelection", canvas);
        gui.maskSelection.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 300f);
        MaskSceneScroll scroll = Make.Add<MaskSceneScroll>("MaskScroll", gui.maskSelection.transform);
        RectTransform content = Make.Object("Content", scroll.transform).GetComponent<RectTransform>();
        Make.Set(scroll, "contentContainer", content);
        Make.Set(scroll, "itemWidth", 200f);
        Make.Set(scroll, "spaceBetween", 50f);
        Make.Set(scroll, "maskScript", script);
        scroll.snapPosition = (int)GameManager.Masks.Bee;
        gui.iconScroll = scroll;
        MaskButton[] buttons = new MaskButton[masks.Length];
        for (int i = 0; i < masks.Length; i++)
        {
            Button item = Make.Button(masks[i] + "Mask", content);
            buttons[i] = item.gameObject.AddComponent<MaskButton>();
            buttons[i].locked = true;
            Make.Set(buttons[i], "lockImage", Make.Object("Lock", item.transform));
            Make.Set(buttons[i], "popup", Make.Inactive("Popup", item.transform));
            Make.Set(buttons[i], "maskScroll", scroll);
            item.onClick.AddListener(buttons[i].BtnPressed);
        }
        gui.butterflyMaskLock = buttons[(int)GameManager.Masks.Beetle].gameObject;
        gui.beeMaskLock = buttons[(int)GameManager.Masks.Bee].gameObject;
        gui.ladybugMaskLock = buttons[(int)GameManager.Masks.Ladybug].gameObject;
        gui.eventMaskLock = buttons[(int)GameManager.Masks.Event].gameObject;

        gui.captureButton = Make.Object("CaptureButton", canvas);
        CaptureButton capture = gui.captureButton.AddComponent<CaptureButton>();
        Make.Set(capture, "guiManager", gui);
        Make.Set(capture, "scrollSnap", scroll);
        Make.Set(capture, "indicator", Make.Add<Image>("Ring", gui.captureButton.transform));
        GameObject back = Make.Button("BackButton", canvas, gui.GoBack).gameObject;
        back.GetComponent<Button>().onClick.AddListener(gui.PlaySoundBackPressed);

        // The video preview plays outside the preview panel, so its coroutines run while the
        // panel is still closed.
        GameObject video = Make.Inactive("VideoPreview", canvas);
        StreamVideo stream = Make.Video(video, video.transform, "VideoImage");

        GameObject preview = Make.Inactive("PanelPreview", canvas);
        Image previewImage = Make.Add<Image>("PreviewImage", preview.transform);
        GameObject previewVideo = Make.Object("PreviewVideo", preview.transform);
        Make.Button("SaveButton", preview.transform, gui.SaveToGallery);
        Make.Button("ShareButton", preview.transform, gui.Share);
        Make.Button("CloseButton", preview.transform, gui.PanelPreviewDisable);
        GameObject profile = Make.Inactive("PanelPreviewProfile", canvas);
        Image profileImage = Make.Add<Image>("ProfilePreviewImage", profile.transform);
        Make.Button("SaveProfileButton", profile.transform, gui.SaveProfileImage);
        Make.Button("RetakeButton", profile.transform, gui.PanelPreviewDisable);
        GameObject saved = Make.Inactive("PanelSaveNotification", canvas);

        Make.Set(gui, "panelPreview", preview);
        Make.Set(gui, "panelPreviewImage", previewImage);
        Make.Set(gui, "panelPreviewVideo", previewVideo);
        Make.Set(gui, "panelPreviewProfileImage", profileImage);
        Make.Set(gui, "panelPreviewProfile", profile);
        Make.Set(gui, "panelSaveNotification", saved);
        Make.Set(gui, "videoPlayer", stream.videoPlayer);
        Make.Set(gui, "videoPlayerGO", video);
        Make.Set(gui, "captureCamera", captureCamera.GetComponent<Camera>());
        gui.gameObjectsToBeEnabledWhileTakingScreenhotPhoto = new[] { watermark };
        gui.gameObjectsToBeDisabledWhileTakingScreenhotPhoto = new[] { gui.maskSelection, gui.captureButton, back };
        gui.gameObjectsToBeEnabledWhileTakingScreenhotProfile = new[] { profileFrame };
        gui.gameObjectsToBeDisabledWhileTakingScreenhotProfile = new[] { gui.maskSelection, gui.captureButton, back };

        Make.Set(script, "faceMask", faceMask);
        Make.Set(script, "beeParticles", Make.Inactive("BeeParticles", ar.transform));
        Make.Set(script, "ladybugParticles", Make.Inactive("LadybugParticles", ar.transform));
        Make.Set(script, "masksModels", models);
        Make.Set(script, "masksTextures", textures);
        Make.Set(script, "beeOverlay", gui.beeOverlay);
        Make.Set(script, "orthCamera", orthCamera);
        Make.Set(script, "headTexturePlane", headPlane);
        Make.Set(script, "backgroundTexture", background);
        Make.Set(script, "_anchor2d", anchor2d);
        Make.Set(script, "_anchor3d", anchor3d);
        Make.Set(script, "ARCamera", arCamera);
    }
}
