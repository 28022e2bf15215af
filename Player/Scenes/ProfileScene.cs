using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile screen: set or show the profile picture, share it, skip to the menu.
/// </summary>
public static class ProfileScene
{
    public static void Build()
    {
        Transform canvas = Make.Object("ProfileCanvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        ProfileSceneGUIManager gui = canvas.gameObject.AddComponent<ProfileSceneGUIManager>();

        GameObject setPicture = Make.Object("PanelSetProfilePicture", canvas);
        Make.Button("SkipButton", setPicture.transform, gui.PanelSetProfilePictureSkipBtnPressed);
        Make.Button("TakePictureButton", setPicture.transform, gui.GoToMaskScene);

        GameObject profile = Make.Object("PanelProfile", canvas);
        GameObject frame = Make.Object("PhotoFrame", profile.transform);
        frame.GetComponent<RectTransform>().sizeDelta = new Vector2(600f, 800f);
        frame.AddComponent<PhotoFrameScaler>();
        Image picture = Make.Add<Image>("ProfileImage", frame.transform);
        GameObject shareButton = Make.Button("ShareButton", profile.transform, gui.ShareProfile).gameObject;
        GameObject editButton = Make.Button("EditButton", profile.transform, gui.GoToMaskScene).gameObject;
        GameObject continueButton = Make.Button("ContinueButton", profile.transform, gui.GoToMainScene).gameObject;
        gui.cardsCollected = Make.Text("CardsCollected", profile.transform);
        gui.expeditionsCompleted = Make.Text("ExpeditionsCompleted", profile.transform);
        gui.masksCollected = Make.Text("MasksCollected", profile.transform);
        Make.Button("BackButton", canvas, gui.GoToMainScene).onClick.AddListener(gui.PlaySoundBackPressed);

        Make.Set(gui, "panelSetProfilePicture", setPicture);
        Make.Set(gui, "panelProfile", profile);
        Make.Set(gui, "panelProfileImage", picture);
        Make.Set(gui, "continueButton", continueButton);
        Make.Set(gui, "editButton", editButton);
        gui.gameObjectsToBeDisabledWhileTakingScreenhot = new[] { shareButton, editButton };
        gui.gameObjectsToBeEnabledWhileTakingScreenhot = new GameObject[0];
    }
}
