/*
 * Tests for the insect safari scene: Safaris brings a new user to the list of safaris, optionally
 * past the onboarding video, Photo writes a PNG or JPEG for the pick command to return, and Add
 * runs the add-an-insect steps. Most checks read the output of show, which lists active objects
 * with their texts in quotes, or the files written under DataPath. Calling Start again on the same
 * session restarts the game and keeps the stored data, which the tests use to check what survives
 * a restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExpeditionsTests
{
    // A new user goes through the start, permission and profile screens to the menu, then to the safaris.
    static Session Safaris(bool skipOnboarding = true)
    {
        Session s = new Session().Start();
        s.Run("click StartButton", "click AllowButton", "click SkipButton", "click Insectensafari");
        if (skipOnboarding) s.Run("click OnboardingContinueButton");
        return s;
    }

    static string Photo(Session s, string file, int w, int h)
    {
        // CreateDirectory also returns an existing folder, so calling Photo twice is fine.
        string path = Path.Combine(Directory.CreateDirectory(Path.Combine(s.DataPath, "Photos")).FullName, file);
        // A .png name gets a blank encoded texture; any other name gets a JPEG of w × h black RGB
        // pixels at quality 90.
        if (file.EndsWith(".png")) File.WriteAllBytes(path, new Texture2D(w, h).EncodeToPNG());
        else using (Stream jpeg = File.Create(path)) new StbImageWriteSharp.ImageWriter().WriteJpg(new byte[w * h * 3], w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, jpeg, 90);
        return path;
    }

    /// <summary>
    /// howToPick holds the commands that choose the picture; the insect is saved without changing
    /// its count.
    /// </summary>
    static void Add(Session s, string name, params string[] howToPick)
    {
        s.Run("click AddInsectButton");
        s.Run(howToPick);
        s.Run("type InsectNameInput " + name, "click NameContinueButton", "click SaveButton");
    }

    [Fact]
    public void FirstVisitShowsOnboardingVideoOnce()
    {
        using Session s = Safaris(false);
        // The first visit shows the onboarding video instead of the list of safaris.
        string first = s.Run("wait 1", "show");
        Assert.Contains("OnboardingVideo", first);
        Assert.DoesNotContain("ExpeditionSelectionPanel", first);
        Assert.True(s.Find<StreamVideo>("VideoPlayer").videoPlayer.isPlaying);
        // Continuing stops the video and shows progress over all 8 safaris.
        Assert.Contains("ExpeditionsInProgress \"Gedaan: 0/8\"", s.Run("click OnboardingContinueButton", "show"));
        Assert.False(s.Find<StreamVideo>("VideoPlayer").videoPlayer.isPlaying);

        s.Start();
        // A returning user clicks only StartButton, and the onboarding is not shown again.
        string again = s.Run("click StartButton", "click Insectensafari", "wait 1", "show");
        Assert.DoesNotContain("OnboardingPanel", again);
        Assert.Contains("ExpeditionsInProgress \"Gedaan: 0/8\"", again);
    }

    [Fact]
    public void OpeningASafariPlaysItsIntroThenShowsTheLogOrFirstTheDanger()
    {
        using Session s = Safaris();
        string intro = s.Run("click HuisSafari", "wait 1", "show");
        Assert.Contains("IntroVideo", intro);
        // Each safari has its own intro clip.
        Assert.Equal("HuisSafariIntro", s.Find<StreamVideo>("VideoPlayer").videoPlayer.clip.name);
        string log = s.Run("click IntroContinueButton", "show");
        Assert.Contains("Title \"Huis safari\"", log);
        Assert.Contains("EmptyMessage", log);
        Assert.DoesNotContain("DangerousPopup", log);
        // The log's background sprite carries the safari's name.
        Assert.Equal("HuisSafari", s.Find<Image>("ExpeditionLogPanel/Background").sprite.name);

        // The sloot safari shows a danger popup before its log.
        string danger = s.Run("click BackToSafarisButton", "click SlootSafari", "click IntroContinueButton", "show");
        Assert.Contains("DangerousPopup", danger);
        Assert.DoesNotContain("ExpeditionLogPanel", danger);
        string after = s.Run("click DangerousOkButton", "show");
        Assert.Contains("Title \"Sloot safari\"", after);
        Assert.Equal("SlootSafari", s.Find<Image>("ExpeditionLogPanel/Background").sprite.name);
    }

    [Fact]
    public void AnInsectFromTheCameraIsLoggedAndKeptAfterARestart()
    {
        using Session s = Safaris();
        string photo = Photo(s, "camera.png", 8, 6);
        // pick sets the file the next picker returns; the camera button takes it.
        s.Run("click TuinSafari", "click IntroContinueButton", "click AddInsectButton", "pick " + photo, "click CameraButton");
        Assert.Equal(8, s.Find<Image>("NameInsectPanel/InsectImage").sprite.texture.width);
        // The count starts at 1, so two plusses make 3; the short wait lets the log load.
        s.Run("type InsectNameInput Mier", "click NameContinueButton", "click PlusButton", "click PlusButton", "click SaveButton", "wait 0.5");
        string log = s.Run("show");
        // Dutch month names; Month runs from 1, hence the −1.
        string month = "januari februari maart april mei juni juli augustus september oktober november december".Split(' ')[System.DateTime.Now.Month - 1];
        Assert.Contains("Count \"3x gezien\"", log);
        Assert.Contains("Seen \"" + System.DateTime.Now.Day + " " + month + "; ", log);
        Assert.Contains("LeftCount \"3 Totaal\"", log);
        Assert.Contains("RightCount \"1 Soorten\"", log);
        // The photo is saved again in DataPath as the name, a dash and a suffix, in PNG.
        string saved = Directory.GetFiles(s.DataPath, "Mier-*.png").Single();
        Assert.Equal(0x89, File.ReadAllBytes(saved)[0]);
        Assert.Equal(8, s.Find<Image>("InsectLogItem(Clone)/Photo").sprite.texture.width);

        s.Start();
        string menu = s.Run("click StartButton", "click Insectensafari", "show");
        Assert.Contains("Gedaan: 1/8", menu);
        // A safari in progress shows a pulsing icon in place of the inactive icon; untouched
        // safaris have none.
        Assert.NotNull(Commands.Find("TuinSafari/Progress/IconPulse"));
        Assert.Null(Commands.Find("TuinSafari/Progress/InactiveIcon"));
        Assert.Null(Commands.Find("HuisSafari/Progress/IconPulse"));
        string again = s.Run("click TuinSafari", "click IntroContinueButton", "wait 0.5", "show");
        Assert.Contains("Name \"Mier\"", again);
        Assert.Contains("LeftCount \"3 Totaal\"", again);
        Assert.Equal(8, s.Find<Image>("InsectLogItem(Clone)/Photo").sprite.texture.width);
    }

    [Fact]
    public void InsectsFromTheGalleryAndWithoutPhotoGoOnTop()
    {
        using Session s = Safaris();
        s.Run("click KasSafari", "click IntroContinueButton");
        // A portrait photo, 6 wide and 10 tall, from the album.
        Add(s, "Wesp", "pick " + Photo(s, "album.jpg", 6, 10), "click AlbumButton");
        Image image = s.Find<ExpeditionsSceneGUIManager>("ExpeditionsSceneCanvas").InsectImage;
        Assert.Equal(6, image.sprite.texture.width);
        // A portrait photo shows its centred square, when naming it and in the log.
        Assert.Equal(new Rect(0, 2, 6, 6), image.sprite.rect);
        s.Run("wait 0.5");
        // The log uses the same crop: a 6 × 6 square offset by (10 − 6) / 2 = 2.
        Assert.Equal(new Rect(0, 2, 6, 6), s.Find<Image>("InsectLogItem(Clone)/Photo").sprite.rect);
        Add(s, "Bij", "click SkipPictureButton");
        // Skipping the picture uses the placeholder sprite.
        Assert.Equal("InsectPlaceholder", image.sprite.name);
        string log = s.Run("wait 0.5", "show");
        // The later insect is listed first.
        Assert.True(log.IndexOf("Name \"Bij\"") < log.IndexOf("Name \"Wesp\""));
        Assert.Contains("LeftCount \"2 Totaal\"", log);
        Assert.Contains("RightCount \"2 Soorten\"", log);
        // Only the album photo is saved, as PNG; the insect without a photo writes no file, and
        // album.jpg sits in the Photos subfolder.
        Assert.Single(Directory.GetFiles(s.DataPath, "*.png"));
        Assert.Equal(0x89, File.ReadAllBytes(Directory.GetFiles(s.DataPath, "Wesp-*.png").Single())[0]);
    }

    [Fact]
    public void EmptyNamesAreRefusedAndTheCountStaysAtLeastOne()
    {
        using Session s = Safaris();
        s.Run("click HuisSafari", "click IntroContinueButton", "click AddInsectButton", "click SkipPictureButton");
        // An empty name keeps the name panel open and plays the locked sound, which show lists.
        string empty = s.Run("click NameContinueButton", "show");
        Assert.Contains("NameInsectPanel", empty);
        Assert.Contains("\n  2D_Sound_LockedButton_LockedButton\n", empty);
        s.Find<InputField>("InsectNameInput").text = " "; // the Player trims what is typed
        string space = s.Run("wait 1", "click NameContinueButton", "show"); // the first locked sound is gone
        Assert.DoesNotContain("CountInsectPanel", space);
        Assert.Contains("\n  2D_Sound_LockedButton_LockedButton\n", space);
        s.Run("type InsectNameInput Vlieg", "click NameContinueButton");
        // Minus at 1 leaves 1.
        Assert.Contains("InsectCount \"1\"", s.Run("click MinusButton", "show"));
        // 1 + 2 − 1 = 2.
        Assert.Contains("InsectCount \"2\"", s.Run("click PlusButton", "click PlusButton", "click MinusButton", "show"));
    }

    [Fact]
    public void DeletingAsksFirstAndCancelKeepsTheInsect()
    {
        using Session s = Safaris();
        s.Run("click BosSafari", "click IntroContinueButton");
        Add(s, "Kever", "click SkipPictureButton");
        Add(s, "Spin", "click SkipPictureButton");
        // The delete button found first belongs to the newest insect, Spin.
        string cancelled = s.Run("click DeleteButton", "click CancelDeleteButton", "show");
        Assert.Contains("Name \"Spin\"", cancelled);
        Assert.DoesNotContain("DeletePopup", cancelled);
        string deleted = s.Run("click DeleteButton", "click ConfirmDeleteButton", "show");
        Assert.DoesNotContain("Spin", deleted);
        Assert.Contains("Name \"Kever\"", deleted);
        Assert.Contains("LeftCount \"1 Totaal\"", deleted);
        // The deletion is also written to the database kept in PlayerPrefs.
        Assert.DoesNotContain("Spin", PlayerPrefs.GetString(GameManager.PLAYERPREFS_KEY_DATABASE));
        // Deleting the last insect brings back the empty message.
        Assert.Contains("EmptyMessage", s.Run("click DeleteButton", "click ConfirmDeleteButton", "show"));
    }

    [Fact]
    public void TipsOpenAndCloseAndSharingWritesAPicture()
    {
        using Session s = Safaris();
        s.Run("click HeiSafari", "click IntroContinueButton");
        // Opening and closing once first shows the panel can be reopened.
        s.Run("click TipsButton", "click CloseTipsButton");
        string tips = s.Run("click TipsButton", "show");
        // The tips content holds a single entry.
        Assert.Single(s.Find<Transform>("TipsScrollContent").Cast<Transform>());
        Assert.Contains("Text \"Tips voor de hei safari\"", tips);
        Assert.DoesNotContain("ExpeditionLogPanel", tips);
        string closed = s.Run("click CloseTipsButton", "show");
        Assert.Contains("ExpeditionLogPanel", closed);
        Assert.DoesNotContain("TipsPanel", closed);

        Add(s, "Rups", "click SkipPictureButton");
        string shared = s.Run("click ShareButton");
        Assert.Contains("NatShare: shared", shared);
        Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "Shared"), "*.png"));
        // The sharing picture shows the log's total.
        Assert.Equal("1 Totaal", s.Find<ExpeditionsSceneGUIManager>("ExpeditionsSceneCanvas").SharingInsectCount.text);
        Assert.DoesNotContain("SharingPanel", s.Run("show"));
    }

    [Fact]
    public void ACancelledPickLeavesTheAddPanel()
    {
        using Session s = Safaris();
        // pick none makes the picker return nothing, so neither button leaves the add panel.
        string add = s.Run("click AkkerSafari", "click IntroContinueButton", "click AddInsectButton", "pick none", "click CameraButton", "click AlbumButton", "show");
        Assert.Contains("AddInsectPanel", add);
        Assert.DoesNotContain("NameInsectPanel", add);
    }
}
