/*
 * Covers the augmented reality scan screen: its loading screen and popups, and tracking a card to
 * show, unlock and save its insect. It also covers the on-screen controls, photo and video
 * capture, back navigation, and the voice-over and slider sounds. Scan replays a new user's path
 * to the open scan screen; tests then track and lose cards by target name and read the output Run
 * returns. Two tests build their objects by hand instead, to check how DynamicDataSetLoader lays
 * out image targets and how CameraMotion moves its target and faces it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class ScanTests
{
    // A new user walks to the menu and opens the scan screen; the popup shows.
    static Session Scan()
    {
        Session s = new Session().Start();
        // The 2.5-second wait covers the loading screen and the popup that follows it.
        s.Run("click StartButton", "click AllowButton", "click SkipButton", "click ScanButton", "wait 2.5");
        return s;
    }

    /// <summary>
    /// Lists every file in the named folder under the session's data path.
    /// </summary>
    static string[] Files(Session s, string folder) => Directory.GetFiles(Path.Combine(s.DataPath, folder));

    /// <summary>
    /// Reads the name of the first clip playing on layer 0 of the insect's Model animator.
    /// </summary>
    static string Clip(string insect) => Commands.Find(insect + "/Model").GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;

    [Fact]
    public void TheLoadingScreenGoesASecondAfterVuforiaStartsThenThePopupShows()
    {
        using Session s = new Session().Start();
        // At 0.7 s the loading screen is still up, and Vuforia has started with continuous
        // autofocus.
        string shown = s.Run("click StartButton", "click AllowButton", "click SkipButton", "click ScanButton", "wait 0.7", "show");
        Assert.Contains("Vuforia started", shown);
        Assert.Contains("LoadingScreenCanvas(Clone)", shown);
        Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, Vuforia.CameraDevice.Instance.Mode);
        // 0.4 s later the loading screen is gone but no popup is shown yet; the popup follows
        // after another second.
        shown = s.Run("wait 0.4", "show");
        Assert.DoesNotContain("LoadingScreenCanvas(Clone)", shown);
        Assert.DoesNotContain("Popup", shown);
        Assert.Contains("Popup", s.Run("wait 1", "show"));
        // The explanation panel already appears in the listing taken once the loading screen had
        // gone.
        Assert.Contains("PanelExplanation", shown);
    }

    [Fact]
    public void TheExplanationShowsUntilClosedOnce()
    {
        using Session s = Scan();
        // Closing the explanation once is remembered: reopening the scan screen does not show it,
        // and the game reports it as shown.
        s.Run("click CloseExplanationButton", "click BackButton", "click ScanButton", "wait 2.5");
        Assert.Null(Commands.Find("PanelExplanation"));
        Assert.True(s.Game.CheckIfUserHasBeenShownARButtonExplanations());
    }

    [Fact]
    public void TrackingACardShowsItsInsectUnlocksAndSavesTheCard()
    {
        using Session s = Scan();
        // Tracking card 1 logs the unlock, raises the count to 1/40, spawns its insect under the
        // target and hides the scanner panel.
        string shown = s.Run("track 001_Insect1", "show");
        Assert.Contains("augmented_reality / card_scanned_and_unlocked / 001_Insect1", shown);
        Assert.Contains("TopText \"Gespaard: 1/40\"", shown);
        Assert.NotNull(Commands.Find("001_Insect1/Insect1"));
        Assert.DoesNotContain("PanelScanner", shown);
        Assert.Contains("InsectName \"Insect 1\"", shown);
        // The unlock card's left image shows the card's sprite, named by number, category and
        // insect.
        Assert.Equal("1_in huis_Insect 1", s.Find<Image>("UnlockCard(Clone)/LeftImage").sprite.name);
        Assert.True(s.Find<Animator>("UnlockCard(Clone)").enabled);
        // The unlock is saved at once: the database JSON in PlayerPrefs has card 0 unlocked.
        Assert.True(JsonUtility.FromJson<Database>(PlayerPrefs.GetString(GameManager.PLAYERPREFS_KEY_DATABASE)).cards[0].unlocked);

        Assert.DoesNotContain("UnlockCard(Clone)", s.Run("wait 3", "show"));
        // Losing and then tracking the same card logs it as already unlocked and shows no new
        // unlock card.
        shown = s.Run("lose 001_Insect1", "track 001_Insect1", "show");
        Assert.Contains("card_scanned_already_unlocked / 001_Insect1", shown);
        Assert.DoesNotContain("UnlockCard(Clone)", shown);
    }

    [Fact]
    public void TheMaskInsectUnlocksTheBeetleMaskAndItsButtonOpensTheMaskScreen()
    {
        using Session s = Scan();
        // Card 3 shows the face-mask button and saves an unlocked entry, matched here as text
        // within the saved JSON.
        string shown = s.Run("track 003_Insect3", "show");
        Assert.Contains("ButtonFaceMask [button]", shown);
        Assert.Contains("\"name\":0,\"unlocked\":true", PlayerPrefs.GetString(GameManager.PLAYERPREFS_KEY_DATABASE));
        shown = s.Run("click ButtonFaceMask", "show");
        Assert.Contains("button_pressed_face_mask / 003_Insect3", shown);
        Assert.Contains("Scene: MaskScene", shown);
    }

    [Fact]
    public void TheControlsScaleSpecialMoveAndSlowDownTheInsectAndGoWhenItIsLost()
    {
        using Session s = Scan();
        string shown = s.Run("track 001_Insect1", "show");
        // Card 1 starts with the scale slider at 1 and has no joystick.
        Assert.Contains("SliderScale 1", shown);
        Assert.DoesNotContain("Joystick", shown);
        Transform insect = Commands.Find("Insect1").transform;
        s.Run("slide SliderScale 2.5");
        // The slider value becomes the insect's uniform scale.
        Assert.Equal(new Vector3(2.5f, 2.5f, 2.5f), insect.localScale);

        // The special move hides its button while the special clip plays; the button is back after
        // two seconds.
        Assert.DoesNotContain("ButtonSpecialMove", s.Run("click ButtonSpecialMove", "show"));
        Assert.Equal("special", Clip("Insect1"));
        Assert.Contains("ButtonSpecialMove [button]", s.Run("wait 2", "show"));

        Image slow = s.Find<Image>("ButtonSlowMotion");
        Animator model = s.Find<Animator>("Insect1/Model");
        // Slow motion sets the model's animator speed to 0.2 and swaps the button sprite. A second
        // click restores speed 1 and the default sprite, and each click logs its own event.
        Assert.Contains("button_pressed_slowmo_enable", s.Run("click ButtonSlowMotion"));
        Assert.Equal((0.2f, "SlowMotionActive"), (model.speed, slow.sprite.name));
        Assert.Contains("button_pressed_slowmo_disable", s.Run("click ButtonSlowMotion"));
        Assert.Equal((1f, "SlowMotionDefault"), (model.speed, slow.sprite.name));

        // Losing the card brings back the scanner panel, removes the insect and hides the slider.
        shown = s.Run("lose 001_Insect1", "show");
        Assert.Contains("PanelScanner", shown);
        Assert.Null(Commands.Find("Insect1"));
        Assert.DoesNotContain("SliderScale", shown);

        // A card whose scale goes past the slider's last maximum starts at its own default.
        InsectController three = Commands.Find("003_Insect3").transform.GetChild(0).GetComponent<InsectController>();
        // Card 3's values are changed before it is tracked, so both the slider and the insect
        // start at its default of 4.
        three.scaleDefault = 4f;
        three.scaleMaximum = 5f;
        s.Run("track 003_Insect3");
        Assert.Equal(4f, s.Find<Slider>("SliderScale").value);
        Assert.Equal(new Vector3(4f, 4f, 4f), three.transform.localScale);
    }

    [Fact]
    public void TheJoystickWalksAndTurnsTheInsectAndResetPutsItBack()
    {
        using Session s = Scan();
        // Card 2 has a joystick instead of the slider, and no reset button until it has moved.
        string shown = s.Run("track 002_Insect2", "show");
        Assert.Contains("Joystick", shown);
        Assert.DoesNotContain("SliderScale", shown);
        Assert.DoesNotContain("ButtonReset", shown);
        Transform insect = Commands.Find("Insect2").transform;
        // Holding the stick at x = 1 for a second walks the insect away from the origin, leaves it
        // facing -x and shows the reset button.
        shown = s.Run("stick 1 0", "wait 1", "show");
        Assert.Contains("ButtonReset [button]", shown);
        Assert.Equal("walk", Clip("Insect2"));
        Assert.True(insect.localPosition.sqrMagnitude > 0.01f);
        // Vector3 == compares within a small tolerance, so float rounding does not fail these
        // checks.
        Assert.True(insect.forward == new Vector3(-1, 0, 0));

        // Releasing the stick and pressing reset puts the insect back at the origin, facing
        // forward and idle, with the reset button gone.
        s.Run("stick 0 0", "click ButtonReset");
        Assert.True(insect.localPosition == Vector3.zero);
        Assert.True(insect.forward == Vector3.forward);
        Assert.Equal("idle", Clip("Insect2"));
        Assert.Null(Commands.Find("ButtonReset"));
    }

    [Fact]
    public void ATapTakesAPhotoThatIsSavedAndShared()
    {
        using Session s = Scan();
        // A press released at once takes a photo as wide as the screen.
        string shown = s.Run("track 001_Insect1", "press RecordButton", "release RecordButton", "show");
        Assert.Contains("PreviewImage", shown);
        Texture2D first = s.Find<Image>("PreviewImage").sprite.texture;
        Assert.Equal(Screen.width, first.width);
        shown = s.Run("click SaveButton", "show");
        // Saving asks for the storage permission, which is granted, then shows a notice and writes
        // one PNG to the Gallery folder.
        Assert.Contains("WRITE_EXTERNAL_STORAGE: Granted", shown);
        Assert.Contains("SaveNotice", shown);
        Assert.EndsWith(".png", Assert.Single(Files(s, "Gallery")));
        // Sharing closes the preview and writes one PNG to Shared.
        Assert.DoesNotContain("PanelPreview", s.Run("click ShareButton", "show"));
        Assert.EndsWith(".png", Assert.Single(Files(s, "Shared")));

        // The next photo frees the one before it.
        s.Run("press RecordButton", "release RecordButton");
        // Unity's == reports a destroyed object as null, so this shows the first texture was
        // destroyed when the next photo was taken.
        Assert.True(first == null);
        Assert.NotNull(s.Find<Image>("PreviewImage").sprite.texture);
    }

    [Fact]
    public void AHoldRecordsAVideoUntilReleaseThatIsPlayedSavedAndShared()
    {
        using Session s = Scan();
        // A 1.5-second hold records a video; after release, the preview panel plays it with no
        // photo image.
        string shown = s.Run("track 001_Insect1", "press RecordButton", "wait 1.5", "release RecordButton", "wait 1", "show");
        Assert.Contains("PanelPreview", shown);
        Assert.DoesNotContain("PreviewImage", shown);
        VideoPlayer video = s.Find<VideoPlayer>("PreviewVideo");
        Assert.True(video.isPlaying);
        // The first seven characters of the URL are dropped so the rest can be checked as a file
        // path.
        Assert.True(File.Exists(video.url.Substring(7)));
        s.Run("click SaveButton");
        Assert.EndsWith(".mp4", Assert.Single(Files(s, "Gallery")));

        // A second recording is shared after the first preview is closed; sharing writes one MP4
        // to Shared and stops the preview video.
        s.Run("click ClosePreviewButton", "press RecordButton", "wait 1", "release RecordButton", "wait 1", "click ShareButton");
        Assert.EndsWith(".mp4", Assert.Single(Files(s, "Shared")));
        Assert.False(video.isPlaying);
    }

    [Fact]
    public void RecordingStopsByItselfAfterTenSecondsAndWithoutPermissionAHoldTakesAPhoto()
    {
        using Session s = Scan();
        // Held for 10.8 s, the recorder reports its frames before the release comes.
        Assert.Contains("NatCorder: ", s.Run("press RecordButton", "wait 10.8"));
        // Recording has already stopped, so the release logs no further record_video, and the
        // progress ring is back at 0.
        Assert.DoesNotContain("record_video", s.Run("release RecordButton", "wait 1"));
        Assert.Equal(0f, s.Find<Image>("Ring").fillAmount);

        s.Run("click ClosePreviewButton");
        // With recording not allowed, a one-second hold takes a photo and never starts recording.
        s.Game.recordingAllowed = false;
        string shown = s.Run("press RecordButton", "wait 1", "show");
        Assert.Contains("record_picture", shown);
        Assert.Contains("PreviewImage", shown);
        Assert.DoesNotContain("Started Recording", shown);
    }

    [Fact]
    public void BackGoesToTheMenuOrTheInsectLab()
    {
        using Session s = Scan();
        // Opened from the menu, back returns to the menu; opened from the lab, back returns to the
        // lab.
        Assert.Contains("Scene: MainScene", s.Run("click BackButton", "show"));
        s.Run("click Insectenverzameling", "click ScanButton", "wait 2");
        Assert.Contains("Scene: InsectlabScene", s.Run("click BackButton", "show"));
    }

    [Fact]
    public void TheDataSetLoaderLaysOutTheTrackablesAtVuforiasStart()
    {
        using Session s = new Session().Start();
        new GameObject("Canvas").tag = "SceneManager";
        foreach (string name in new[] { "003_Wasp", "001_Ant", "002_Bee", "001_Aphid" })
            new GameObject(name).AddComponent<Vuforia.ImageTargetBehaviour>();
        DynamicDataSetLoader loader = new GameObject("Loader").AddComponent<DynamicDataSetLoader>();
        // The expected names keep the first five characters, so 001_Ant and 001_Aphid clash on
        // 001_A, and the clash shows in the output as a duplicate-key message.
        Assert.Contains("An element with Key = 001_A already exists.", s.Run("wait 0.1"));

        // Only three targets end up under the loader, in name order, 2 units apart along x.
        Assert.Equal(3, loader.transform.childCount);
        for (int i = 0; i < 3; i++)
        {
            Transform target = loader.transform.GetChild(i);
            // Child i is named 00, then i + 1, then an underscore and the i-th letter of ABW, e.g.
            // 002_B for i = 1, placed at x = 2i.
            Assert.Equal("00" + (i + 1) + "_" + "ABW"[i], target.name);
            Assert.True(target.position == new Vector3(2 * i, 0, 0));
            // Each placed target carries a trackable event handler, TurnOffBehaviour, mesh filter
            // and renderer, and an InsectController.
            foreach (System.Type type in new[] { typeof(CustomTrackableEventHandler), typeof(Vuforia.TurnOffBehaviour), typeof(MeshFilter), typeof(MeshRenderer), typeof(InsectController) })
                Assert.NotNull(target.GetComponent(type));
        }
        // 001_Ant holds the 001_A slot, while 001_Aphid stays unparented.
        Assert.Equal("001_Ant", loader.transform.GetChild(0).GetComponent<Vuforia.ImageTargetBehaviour>().TrackableName);
        Assert.Null(GameObject.Find("001_Aphid").transform.parent);
    }

    [Fact]
    public void TheCameraMotionMovesItsTargetOnItsPathAndLooksAtIt()
    {
        using Session s = new Session().Start();
        UnderwaterShaderExample.CameraMotion motion = new GameObject("Camera").AddComponent<UnderwaterShaderExample.CameraMotion>();
        motion.transform.position = new Vector3(1, 2, 0);
        motion.target = new GameObject("Target").transform;
        motion.drift = 2f;
        s.Run("wait 3");
        // The expected target position is recomputed from the Time.time reached after the
        // three-second wait.
        float t = Time.time;
        Vector3 expected = new Vector3(Mathf.Sin(t * 0.15f) * 0.5f, Mathf.Cos(t * 0.25f) * 0.5f, 5);
        Assert.True(motion.target.localPosition == expected);
        // The camera faces its target: its forward equals the normalised direction from the camera
        // to the target.
        Assert.True(motion.transform.forward == (expected - motion.transform.position).normalized);
    }

    [Fact]
    public void TheVoiceOversPlayAtTheirTimingsAndTheSliderSoundsPastItsSteps()
    {
        using Session s = Scan();
        // Each command runs 0.1 s more; the insect comes at 0.
        s.Run("track 001_Insect1", "wait 4.7");
        // Each pair of waits brackets a voice over to within the shorter wait: absent in one
        // listing, present in the next.
        Assert.DoesNotContain("2D_Sound_VO_Insect1_1", s.Show());
        Assert.Contains("2D_Sound_VO_Insect1_1", s.Run("wait 0.3", "show"));
        Assert.DoesNotContain("2D_Sound_VO_Insect1_2", s.Run("wait 9.3", "show"));
        Assert.Contains("2D_Sound_VO_Insect1_2", s.Run("wait 0.1", "show"));
        Assert.DoesNotContain("2D_Sound_VO_Flavour_", s.Run("wait 39.5", "show"));
        Assert.Contains("2D_Sound_VO_Flavour_", s.Run("wait 0.1", "show"));

        // The slider sounds only past 0.3 from where it last sounded.
        Assert.DoesNotContain("2D_Sound_ARPlus", s.Run("slide SliderScale 1.2", "show"));
        // Starting from 1, moving to 1.2 is 0.2 away and silent, while 1.4 is 0.4 away and plays
        // the plus sound. Back at 1.2 is 0.2 from 1.4 and silent, and 1 is 0.4 below and plays the
        // minus sound.
        Assert.Contains("2D_Sound_ARPlus", s.Run("slide SliderScale 1.4", "show"));
        Assert.DoesNotContain("2D_Sound_ARMinus", s.Run("slide SliderScale 1.2", "show"));
        Assert.Contains("2D_Sound_ARMinus", s.Run("slide SliderScale 1", "show"));

        // Card 2's second voice over waits for the special move; pressing it again adds no second one.
        s.Run("track 002_Insect2", "wait 12");
        Assert.DoesNotContain("2D_Sound_VO_Insect2_2", s.Show());
        // Two special-move presses 2.5 s apart bring that voice over, and the later wait shows no
        // second copy.
        Assert.Contains("2D_Sound_VO_Insect2_2", s.Run("click ButtonSpecialMove", "wait 2.5", "click ButtonSpecialMove", "wait 7.4", "show"));
        Assert.DoesNotContain("2D_Sound_VO_Insect2_2", s.Run("wait 2.4", "show"));

        // An insect that another card replaces before its first voice over plays none.
        s.Run("lose 001_Insect1", "track 001_Insect1", "wait 1", "track 003_Insect3", "wait 3.8");
        // Card 1 is tracked afresh to restart its timing, then card 3 replaces it one second in,
        // before its first voice over is due.
        Assert.DoesNotContain("2D_Sound_VO_Insect1_1", s.Show());
    }
}
