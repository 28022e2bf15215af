using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class ScanTests
{
    // A new user walks to the menu and opens the scan screen; Vuforia has started, the popup shows.
    static Session Scan()
    {
        Session s = new Session().Start();
        s.Run("click StartButton", "click AllowButton", "click SkipButton", "click ScanButton", "wait 2.5");
        return s;
    }

    static string[] Files(Session s, string folder)
    {
        string dir = Path.Combine(s.DataPath, folder);
        return Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
    }

    [Fact]
    public void TheLoadingScreenGoesASecondAfterVuforiaStartsThenThePopupShows()
    {
        using Session s = new Session().Start();
        string shown = s.Run("click StartButton", "click AllowButton", "click SkipButton", "click ScanButton", "wait 0.7", "show");
        Assert.Contains("Vuforia started", shown);
        Assert.Contains("LoadingScreenCanvas(Clone)", shown);
        Assert.Equal(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, Vuforia.CameraDevice.Instance.Mode);
        shown = s.Run("wait 0.4", "show");
        Assert.DoesNotContain("LoadingScreenCanvas(Clone)", shown);
        Assert.DoesNotContain("Popup", shown);
        Assert.Contains("Popup", s.Run("wait 1", "show"));
        Assert.Contains("PanelExplanation", shown);
    }

    [Fact]
    public void TheExplanationShowsUntilClosedOnce()
    {
        using Session s = Scan();
        s.Run("click CloseExplanationButton", "click BackButton", "click ScanButton", "wait 2.5");
        Assert.Null(Commands.Find("PanelExplanation"));
        Assert.True(s.Game.CheckIfUserHasBeenShownARButtonExplanations());
    }

    [Fact]
    public void TrackingACardShowsItsInsectUnlocksAndSavesTheCard()
    {
        using Session s = Scan();
        string shown = s.Run("track 001_Insect1", "show");
        Assert.Contains("Analytics: augmented_reality / card_scanned_and_unlocked / 001_Insect1", shown);
        Assert.Contains("TopText \"Gespaard: 1/40\"", shown);
        Assert.NotNull(Commands.Find("001_Insect1/Insect1"));
        Assert.DoesNotContain("PanelScanner", shown);
        Assert.Contains("InsectName \"Insect 1\"", shown);
        Assert.Equal("1_in huis_Insect 1", s.Find<Image>("UnlockCard(Clone)/LeftImage").sprite.name);
        Assert.True(s.Find<Animator>("UnlockCard(Clone)").enabled);
        Assert.True(JsonUtility.FromJson<Database>(PlayerPrefs.GetString(GameManager.PLAYERPREFS_KEY_DATABASE)).cards[0].unlocked);

        Assert.DoesNotContain("UnlockCard(Clone)", s.Run("wait 3", "show"));
        shown = s.Run("lose 001_Insect1", "track 001_Insect1", "show");
        Assert.Contains("card_scanned_already_unlocked / 001_Insect1", shown);
        Assert.DoesNotContain("UnlockCard(Clone)", shown);
    }

    [Fact]
    public void TheMaskInsectUnlocksTheBeetleMaskAndItsButtonOpensTheMaskScreen()
    {
        using Session s = Scan();
        string shown = s.Run("track 003_Insect3", "show");
        Assert.Contains("ButtonFaceMask [button]", shown);
        Assert.DoesNotContain("ButtonSpecialMove", shown);
        Assert.True(s.Game.db.masks.Find(m => m.name == GameManager.Masks.Beetle).unlocked);
        Assert.Contains("\"name\":0,\"unlocked\":true", PlayerPrefs.GetString(GameManager.PLAYERPREFS_KEY_DATABASE));
        shown = s.Run("click ButtonFaceMask", "show");
        Assert.Contains("button_pressed_face_mask / 003_Insect3", shown);
        Assert.Contains("Scene: MaskScene", shown);
        Assert.Equal("ScanScene", s.Game.previousScene);
    }

    [Fact]
    public void TheControlsScaleSpecialMoveAndSlowDownTheInsectAndGoWhenItIsLost()
    {
        using Session s = Scan();
        string shown = s.Run("track 001_Insect1", "show");
        Assert.Contains("SliderScale 1", shown);
        Assert.DoesNotContain("Joystick", shown);
        Assert.DoesNotContain("ButtonFaceMask", shown);
        Transform insect = Commands.Find("Insect1").transform;
        s.Run("slide SliderScale 2.5");
        Assert.Equal(new Vector3(2.5f, 2.5f, 2.5f), insect.localScale);

        Assert.DoesNotContain("ButtonSpecialMove", s.Run("click ButtonSpecialMove", "show"));
        Assert.Equal("special", s.Find<Animator>("Insect1/Model").GetCurrentAnimatorClipInfo(0)[0].clip.name);
        Assert.Contains("ButtonSpecialMove [button]", s.Run("wait 2", "show"));

        Button slow = s.Find<Button>("ButtonSlowMotion");
        Assert.Contains("button_pressed_slowmo_enable", s.Run("click ButtonSlowMotion"));
        Assert.Equal(0.2f, s.Find<Animator>("Insect1/Model").speed);
        Assert.Equal("SlowMotionActive", slow.image.sprite.name);
        Assert.Contains("button_pressed_slowmo_disable", s.Run("click ButtonSlowMotion"));
        Assert.Equal(1f, s.Find<Animator>("Insect1/Model").speed);
        Assert.Equal("SlowMotionDefault", slow.image.sprite.name);

        shown = s.Run("lose 001_Insect1", "show");
        Assert.Contains("PanelScanner", shown);
        Assert.Null(Commands.Find("Insect1"));
        Assert.DoesNotContain("SliderScale", shown);
        Assert.DoesNotContain("ButtonSlowMotion", shown);
    }

    [Fact]
    public void TheJoystickWalksAndTurnsTheInsectAndResetPutsItBack()
    {
        using Session s = Scan();
        string shown = s.Run("track 002_Insect2", "show");
        Assert.Contains("Joystick", shown);
        Assert.DoesNotContain("SliderScale", shown);
        Assert.DoesNotContain("ButtonReset", shown);
        Transform insect = Commands.Find("Insect2").transform;
        shown = s.Run("stick 1 0", "wait 1", "show");
        Assert.Contains("ButtonReset [button]", shown);
        Assert.Equal("walk", s.Find<Animator>("Insect2/Model").GetCurrentAnimatorClipInfo(0)[0].clip.name);
        Assert.True(insect.localPosition.sqrMagnitude > 0.01f);
        Assert.True(insect.forward == new Vector3(-1, 0, 0));

        s.Run("stick 0 0", "click ButtonReset");
        Assert.True(insect.localPosition == Vector3.zero);
        Assert.True(insect.forward == Vector3.forward);
        Assert.Equal("idle", s.Find<Animator>("Insect2/Model").GetCurrentAnimatorClipInfo(0)[0].clip.name);
        Assert.Null(Commands.Find("ButtonReset"));
    }

    [Fact]
    public void ATapTakesAPhotoThatIsSavedAndShared()
    {
        using Session s = Scan();
        string shown = s.Run("track 001_Insect1", "press RecordButton", "release RecordButton", "show");
        Assert.Contains("PreviewImage", shown);
        Assert.Equal(Screen.width, s.Find<Image>("PreviewImage").sprite.texture.width);
        shown = s.Run("click SaveButton", "show");
        Assert.Contains("Permission android.permission.WRITE_EXTERNAL_STORAGE: Granted", shown);
        Assert.Contains("SaveNotice", shown);
        Assert.EndsWith(".png", Assert.Single(Files(s, "Gallery")));
        Assert.DoesNotContain("PanelPreview", s.Run("click ShareButton", "show"));
        Assert.EndsWith(".png", Assert.Single(Files(s, "Shared")));
    }

    [Fact]
    public void AHoldRecordsAVideoUntilReleaseThatIsPlayedSavedAndShared()
    {
        using Session s = Scan();
        string shown = s.Run("track 001_Insect1", "press RecordButton", "wait 1.5", "release RecordButton", "wait 1", "show");
        Assert.Contains("NatCorder: ", shown);
        Assert.Contains("PanelPreview", shown);
        Assert.DoesNotContain("PreviewImage", shown);
        VideoPlayer video = s.Find<VideoPlayer>("PreviewVideo");
        Assert.True(video.isPlaying);
        Assert.True(File.Exists(video.url.Substring(7)));
        s.Run("click SaveButton");
        Assert.EndsWith(".mp4", Assert.Single(Files(s, "Gallery")));

        s.Run("click ClosePreviewButton", "press RecordButton", "wait 1", "release RecordButton", "wait 1", "click ShareButton");
        Assert.EndsWith(".mp4", Assert.Single(Files(s, "Shared")));
        Assert.False(video.isPlaying);
    }

    [Fact]
    public void RecordingStopsByItselfAfterTenSecondsAndWithoutPermissionAHoldTakesAPhoto()
    {
        using Session s = Scan();
        Assert.Contains("NatCorder: ", s.Run("press RecordButton", "wait 10.8"));
        Assert.DoesNotContain("record_video", s.Run("release RecordButton", "wait 1"));
        Assert.Equal(0f, s.Find<Image>("Ring").fillAmount);

        s.Run("click ClosePreviewButton");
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
        Assert.Contains("Scene: MainScene", s.Run("click BackButton", "show"));
        s.Run("click ScanButton", "wait 2");
        s.Game.previousScene = "InsectlabScene";
        s.Run("click BackButton");
        Assert.Equal("InsectlabScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
