/*
 * Exercises the face-mask camera screen: how it is reached from the profile, the scan screen and
 * the bee count, and which masks are locked. It also checks how choosing a mask swaps the 3D
 * model, overlay and face texture, and how a tap takes a photo while a hold records video. Profile
 * and FromScan replay a new user's path to a starting screen, and each test disposes its Session.
 * Count checks how often an analytics line appears in Run's output. The last test feeds preview
 * frames and face points straight into ULSTrackerForUnity.Plugins to check camera setup and mask
 * placement.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MaskTests
{
    // A new user on the profile screen, having granted the permissions.
    static Session Profile()
    {
        Session s = new Session().Start();
        // Stopping after AllowButton leaves the user on the profile screen; SkipButton would go on
        // to the menu.
        s.Run("click StartButton", "click AllowButton");
        return s;
    }

    // Opens the mask screen from the scan screen's face-mask button, shown for the Beetle mask insect (card 3).
    static Session FromScan()
    {
        Session s = Profile();
        // Card 3 is tracked after the scan screen's two-second wait, and the final wait lets the
        // mask screen load.
        s.Run("click SkipButton", "click ScanButton", "wait 2", "track 003_Insect3", "click ButtonFaceMask", "wait 1");
        return s;
    }

    static bool Shown(string path) { return Commands.Find(path) != null; }

    /// <summary>
    /// Transform.Find also reaches inactive children, so activeSelf can be read on models that are
    /// switched off.
    /// </summary>
    static GameObject Under(string root, string path) { return Commands.Find(root).transform.Find(path).gameObject; }

    /// <summary>
    /// Regex.Escape keeps characters such as dots literal, so the count covers exact occurrences of
    /// the text.
    /// </summary>
    static int Count(string text, string what) { return Regex.Matches(text, Regex.Escape(what)).Count; }

    [Fact]
    public void LoadingScreenGoesAfterASecondOnlyBeeIsUnlockedAndTheEventTallyShows()
    {
        using var s = Profile();
        // Only counts made during the event are summed, 2 + 3 = 5; the 7 from the count outside
        // the event is left out.
        s.Game.db.beeCounts.Add(new BeeCount { duringEvent = true, insects = new List<Insect> { new Insect { count = 2 }, new Insect { count = 3 } } });
        s.Game.db.beeCounts.Add(new BeeCount { duringEvent = false, insects = new List<Insect> { new Insect { count = 7 } } });
        // TakePictureButton on the profile opens the mask scene, first behind an instantiated
        // loading screen.
        s.Run("click TakePictureButton");
        Assert.Equal("MaskScene", SceneManager.GetActiveScene().name);
        Assert.True(Shown("LoadingScreenCanvas(Clone)"));
        s.Run("wait 1");
        Assert.False(Shown("LoadingScreenCanvas(Clone)"));
        // For a new user, only the bee mask has no lock.
        Assert.False(Shown("BeeMask/Lock"));
        Assert.True(Shown("BeetleMask/Lock") && Shown("LadybugMask/Lock") && Shown("EventMask/Lock"));
        Assert.Equal("5", Under("MaskCanvas", "BeeOverlay/BeeCount").GetComponent<Text>().text);
    }

    [Fact]
    public void TrackerIsRefusedAndTheScreenGoesOnWithoutAFace()
    {
        using var s = Profile();
        string output = s.Run("click TakePictureButton", "wait 2");
        // In the test setting the face tracker fails to start, and the screen must carry on
        // without it.
        Assert.Contains("Failed to initialize tracker.", output);
        Assert.DoesNotContain("Tracker initialization succeeded", output);
        // Without a tracker, neither the 2D face mask nor the 3D anchor appears.
        Assert.False(Shown("FaceMask") || Shown("Anchor3D"));
        // Opened from the profile, a press alone brings up the profile preview panel.
        s.Run("press CaptureButton");
        Assert.True(Shown("PanelPreviewProfile"));
    }

    [Fact]
    public void ChoosingAnUnlockedMaskShowsItAndReportsItOnce()
    {
        using var s = Profile();
        // The cheats unlock every mask; from the menu, ProfileButton and then TakePictureButton
        // reopen the mask screen.
        s.Run("click SkipButton", "click AboutButton", "click ShowCheatsButton", "click UnlockAllMasks", "click BackButton",
            "click ProfileButton", "click TakePictureButton", "wait 1");
        Assert.False(Shown("BeetleMask/Lock") || Shown("BeeMask/Lock") || Shown("LadybugMask/Lock") || Shown("EventMask/Lock"));
        string output = s.Run("click EventMask", "wait 1");
        // Choosing the event mask logs mask_4 exactly once. The logged number runs one past the
        // mask's place in the scroll, as swiping to 2 logs mask_3 below.
        Assert.Equal(1, Count(output, "masks / mask_shown / mask_4"));
        Assert.True(Under("ARCamera", "Anchor3D/Helmet/EventModel").activeSelf);
        Assert.False(Under("ARCamera", "Anchor3D/Helmet/BeeModel").activeSelf);
        // The event mask brings the bee overlay but not the bee particles.
        Assert.True(Shown("BeeOverlay") && !Shown("BeeParticles"));
        // The 2D face mask takes the chosen mask's texture.
        Assert.Equal("EventTexture", Under("Anchor2D", "FaceMask").GetComponent<Renderer>().material.mainTexture.name);
        output = s.Run("swipe MaskScroll 2", "wait 1");
        Assert.Equal(1, Count(output, "masks / mask_shown / mask_3"));
        // Switching to the ladybug mask shows its particles and removes the bee overlay.
        Assert.True(Shown("LadybugParticles") && !Shown("BeeOverlay"));
        Assert.True(Under("ARCamera", "Anchor3D/Helmet/LadybugModel").activeSelf);
    }

    [Fact]
    public void LockedMaskTogglesItsPopupAndTheCaptureButtonThenDoesNothing()
    {
        using var s = Profile();
        // No cheats are used here, so the event mask is locked and clicking it opens its popup
        // instead of choosing it.
        s.Run("click TakePictureButton", "wait 1", "click EventMask");
        Assert.True(Shown("EventMask/Popup"));
        // A second click on the same locked mask closes the popup.
        s.Run("click EventMask");
        Assert.False(Shown("EventMask/Popup"));
        // Swiping onto a locked mask shows that mask's popup, logs no mask_shown and leaves its
        // model off.
        string output = s.Run("swipe MaskScroll 0", "wait 1");
        Assert.True(Shown("BeetleMask/Popup"));
        Assert.DoesNotContain("mask_shown", output);
        Assert.False(Under("ARCamera", "Anchor3D/Helmet/BeetleModel").activeSelf);
        // While a locked mask is selected, a full press and release produces no preview.
        s.Run("press CaptureButton", "release CaptureButton");
        Assert.False(Shown("PanelPreviewProfile"));
    }

    [Fact]
    public void TapTakesAPhotoThatIsSavedSharedOrClosed()
    {
        using var s = FromScan();
        // A press released straight away counts as a tap and takes a photo, logged with mask_1 for
        // the beetle mask opened from the scan.
        string output = s.Run("press CaptureButton", "release CaptureButton");
        Assert.Contains("masks / record_picture / mask_1", output);
        Assert.True(Shown("PanelPreview/PreviewImage"));
        Assert.Equal(1920, s.Find<Image>("PreviewImage").sprite.texture.height);
        output = s.Run("click SaveButton");
        // Saving shows no permission prompt here; it shows a save notice and writes one PNG to the
        // Gallery folder.
        Assert.DoesNotContain("Permission", output);
        Assert.True(Shown("PanelSaveNotification"));
        Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "Gallery"), "*.png"));
        // Each further tap opens a new preview; sharing it writes one PNG to Shared and closes the
        // preview.
        s.Run("press CaptureButton", "release CaptureButton", "click ShareButton");
        Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "Shared"), "*.png"));
        Assert.False(Shown("PanelPreview"));
        s.Run("press CaptureButton", "release CaptureButton", "click CloseButton");
        Assert.False(Shown("PanelPreview"));
        // Closing also drops the captured image held in CaptureManager.imageToSave.
        Assert.Null(s.Game.GetComponent<CaptureManager>().imageToSave);
    }

    [Fact]
    public void HoldRecordsAVideoUntilReleaseOrTenSeconds()
    {
        using var s = FromScan();
        // Holding for a second before release records a video rather than a photo.
        string output = s.Run("press CaptureButton", "wait 1", "release CaptureButton");
        Assert.Contains("masks / record_video / mask_1", output);
        Assert.Contains("frames written to", output);
        // The video preview takes the place of the photo: the panel shows its VideoPreview image
        // and no PreviewImage.
        Assert.True(Shown("PanelPreview") && !Shown("PanelPreview/PreviewImage") && Shown("VideoPreview/VideoImage"));
        s.Run("click SaveButton");
        Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "Gallery"), "*.mp4"));
        s.Run("click CloseButton");
        Assert.False(Shown("VideoPreview"));
        // Held for eleven seconds, the recording stops on its own.
        output = s.Run("press CaptureButton", "wait 11");
        // The pattern accepts frame counts from 290 to 309.
        Assert.Matches("NatCorder: (29\\d|30\\d) frames", output);
        Assert.True(Shown("VideoPreview/VideoImage"));
        // The later release finds the recording already finished and logs no Not recording
        // message.
        Assert.DoesNotContain("Not recording", s.Run("release CaptureButton"));
    }

    [Fact]
    public void ProfilePictureGoesToTheMenuForANewUserAndBackToTheProfileAfter()
    {
        using var s = Profile();
        string path = Path.Combine(s.DataPath, "profileImage.png");
        // From the profile, a press alone opens the profile preview.
        s.Run("click TakePictureButton", "wait 1", "press CaptureButton");
        Assert.True(Shown("PanelPreviewProfile/ProfilePreviewImage"));
        s.Run("release CaptureButton", "click SaveProfileButton");
        Assert.True(File.Exists(path));
        // Saving marks the user as having a profile, and a new user is sent on to the menu.
        Assert.True(PlayerPrefs.HasKey(GameManager.PLAYERPREFS_KEY_USERHASPROFILE));
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);

        s.Run("click ProfileButton", "wait 0.5");
        Sprite old = s.Find<Image>("ProfileImage").sprite;
        Assert.NotNull(old);
        // The file is deleted so that the check below shows the second save writes it again.
        File.Delete(path);
        s.Run("click EditButton", "wait 1", "press CaptureButton", "release CaptureButton", "click SaveProfileButton", "wait 0.5");
        // An existing user returns to the profile screen, which now shows a different sprite.
        Assert.Equal("ProfileScene", SceneManager.GetActiveScene().name);
        Assert.True(File.Exists(path));
        Sprite shown = s.Find<Image>("ProfileImage").sprite;
        Assert.True(shown != null && shown != old);
    }

    [Fact]
    public void BackReturnsToWhicheverScreenOpenedIt()
    {
        // Each block runs in its own session, so each back click is tested from a fresh launch.
        using (var s = Profile())
        {
            s.Run("click TakePictureButton", "wait 1", "click BackButton");
            Assert.Equal("ProfileScene", SceneManager.GetActiveScene().name);
        }
        using (var s = FromScan())
        {
            s.Run("click BackButton");
            Assert.Equal("ScanScene", SceneManager.GetActiveScene().name);
        }
        using (var s = Profile())
        {
            // Cheats switch on a bee count during the event. The mask screen is then opened from
            // the bee count's filter button, and back is expected to lead to the bee count.
            s.Run("click SkipButton", "click AboutButton", "click ShowCheatsButton", "click BeeCountDuring", "click BackButton",
                "click Bijentelling", "click ContinueButton", "click FilterButton", "wait 1", "click BackButton");
            Assert.Equal("BeeCountScene", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void BehindTheKeyCheckAFaceFromTheTestPlacesTheMaskAndNoFaceHidesIt()
    {
        using var s = Profile();
        s.Run("click TakePictureButton", "wait 1");
        // OnPreviewStart is called directly with a 640 × 480 texture.
        Texture2D preview = new Texture2D(640, 480);
        ULSTrackerForUnity.Plugins.OnPreviewStart(preview, 0);
        Transform quad = Commands.Find("CameraBackground").transform;
        // The background quad takes the preview's pixel size, and the orthographic size is half
        // the height, 480 / 2 = 240.
        Assert.Equal(new Vector3(640, 480, 1), quad.localScale);
        Assert.Same(preview, quad.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal(240f, s.Find<Camera>("OrthCamera").orthographicSize);
        Camera ar = s.Find<Camera>("ARCamera");
        Assert.Equal(new Rect(0, 0, 1, 1), ar.rect);
        // The AR camera covers the whole viewport, and its field of view is compared to three
        // decimals with the same formula worked out in degrees.
        Assert.Equal(2 * System.Math.Atan(240.0 / 5120) * 180 / System.Math.PI, ar.fieldOfView, 3);

        // Sixty floats from 0 to 59 are read as 30 x, y pairs.
        float[] points = Enumerable.Range(0, 60).Select(i => (float)i).ToArray();
        Matrix4x4 pose = Matrix4x4.TRS(new Vector3(1, 2, 300), Quaternion.identity, Vector3.one);
        // The pose's translation is expected on Anchor3D and the scale on Helmet.
        ULSTrackerForUnity.Plugins.SetFace(points, pose, new Vector3(2, 2, 2));
        s.Run("wait 0.1");
        Assert.True(Shown("FaceMask") && Shown("Anchor3D"));
        Assert.True(Commands.Find("Anchor3D").transform.localPosition == new Vector3(1, 2, 300));
        Assert.True(Commands.Find("Helmet").transform.localScale == new Vector3(2, 2, 2));
        Vector3[] vertices = Commands.Find("FaceMask").GetComponent<MeshFilter>().mesh.vertices;
        // Vertex 0 takes the first pair (0, 1) and vertex 29 the last pair (58, 59), with z at 0.
        Assert.True(vertices[0] == new Vector3(0, 1, 0) && vertices[29] == new Vector3(58, 59, 0));

        // Null points mean no face, which hides both the face mask and the anchor.
        ULSTrackerForUnity.Plugins.SetFace(null, pose, Vector3.one);
        s.Run("wait 0.1");
        Assert.False(Shown("FaceMask") || Shown("Anchor3D"));
    }
}
