/*
 * Tests for the first screens and the main menu: permission requests, the profile, a returning
 * user, the menu's signs and moves to other scenes, and the About screen's cheats and links.
 * ToMenu takes a new user from the start screen to the menu and returns what show printed.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

public class FirstScreensTests
{
    static string ToMenu(Session s)
    {
        return s.Run("click StartButton", "click AllowButton", "click SkipButton", "show");
    }

    [Fact]
    public void NewUserGrantsThePermissionsAndReachesTheProfile()
    {
        using Session s = new Session().Start();
        // Show returns the same listing as Run("show").
        Assert.Contains("StartButton [button]", s.Show());
        Assert.Contains("PermissionText \"Om de insecten", s.Run("click StartButton", "show"));
        string shown = s.Run("click AllowButton", "show");
        // Permissions are granted unless a test denies them.
        Assert.Contains("Permission android.permission.CAMERA: Granted", shown);
        Assert.Contains("Scene: ProfileScene", shown);
    }

    [Fact]
    public void DeniedPermissionsShowTheLoopingVideoAndOpenSettings()
    {
        using Session s = new Session().Start();
        // permissions deny makes the requests fail; the wait lets the video prepare.
        string shown = s.Run("permissions deny", "click StartButton", "click AllowButton", "wait 1", "show");
        Assert.Contains("Scene: OnboardingScene", shown);
        Assert.Contains("PanelCameraPermissionDeniedAlert", shown);
        VideoPlayer video = s.Find<VideoPlayer>("StartVideo");
        Assert.True(video.isPlaying && video.isLooping);
        // The settings button prints which app's details it opened.
        Assert.Contains("Settings: opened the app details of example.groenmarkt.insecten", s.Run("click SettingsButton"));
    }

    [Fact]
    public void SkippingTheProfileSetsTheFlagAndAReturningUserGoesStraightToTheMenu()
    {
        using Session s = new Session().Start();
        Assert.Contains("Scene: MainScene", ToMenu(s));
        // Skipping the profile still counts as having one.
        Assert.True(s.Game.CheckPlayerHasProfile());

        s.Start();
        // After a restart, StartButton leads straight to the menu.
        Assert.Contains("Scene: MainScene", s.Run("click StartButton", "show"));
    }

    [Fact]
    public void TheProfileShowsTheSavedPictureAndSharesIt()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        // A stored profile picture makes the profile screen show it instead of asking for one.
        File.WriteAllBytes(Path.Combine(s.DataPath, "profileImage.png"), new Texture2D(8, 8).EncodeToPNG());
        string shown = s.Run("click ProfileButton", "wait 0.5", "show");
        Assert.Contains("PanelProfile", shown);
        Assert.DoesNotContain("PanelSetProfilePicture", shown);
        Assert.Equal(8, s.Find<UnityEngine.UI.Image>("ProfileImage").sprite.texture.width);

        s.Run("click ShareButton", "wait 0.5");
        // Sharing writes exactly one file into the Shared folder.
        Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "Shared")));
    }

    [Fact]
    public void TheMenuShowsTheCentredItemsSignsAndChangesScenes()
    {
        using Session s = new Session().Start();
        string shown = ToMenu(s);
        Assert.Contains("BigSign \"Insectensafari\"", shown);
        // 0/8 is the number of safaris in progress.
        Assert.Contains("SmallSign \"0/8\"", shown);
        Assert.True(s.Find<Animator>("ScrollView").enabled);
        Assert.True(s.Game.CheckPlayerHasBeenOnboarded());
        // Swiping to index 0 shows the cards, 40 in all.
        Assert.Contains("SmallSign \"Gespaard: 0/40\"", s.Run("swipe ViewPort 0", "wait 1", "show"));
        shown = s.Run("swipe ViewPort 2", "wait 1", "show");
        Assert.Contains("BigSign \"Bijen tellen\"", shown);
        Assert.Contains("Days \"0\"", shown);

        Assert.Contains("Scene: AboutScene", s.Run("click AboutButton", "show"));
        Assert.Equal("MainScene", s.Game.previousScene);
        Assert.DoesNotContain("BeeCountWidget", s.Run("click BackButton", "show"));
        // The scroll animation runs on the first menu visit only.
        Assert.False(s.Find<Animator>("ScrollView").enabled);

        shown = s.Run("click ScanButton", "show");
        // Scene changes go through an instantiated loading screen.
        Assert.Contains("LoadingScreenCanvas(Clone)", shown);
        Assert.Contains("Scene: ScanScene", shown);
    }

    [Fact]
    public void TheCountdownRunsBeforeTheEvent()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        s.Run("click AboutButton", "click ShowCheatsButton", "click BeeCountBefore", "click BackButton", "swipe ViewPort 2", "wait 1");
        Assert.Equal("4", s.Find<UnityEngine.UI.Text>("Minutes").text);
        Assert.Equal("Dagen", s.Find<UnityEngine.UI.Text>("Days/Label").text);
    }

    [Fact]
    public void CheatsChangeWhatTheMenuShowsAndLinksPrintTheirAddress()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        string shown = s.Run("click AboutButton", "click Link", "click ShowCheatsButton", "click UnlockAllCards", "click BeeCountDuring", "click BackButton", "show");
        Assert.Contains("OpenURL: https://groenmarkt.example/insecten", shown);
        Assert.Contains("BigSign \"Bijen tellen\"", shown);
        // UnlockAllCards unlocks all 40 cards.
        Assert.Contains("SmallSign \"Gespaard: 40/40\"", s.Run("swipe ViewPort 0", "wait 1", "show"));
    }
}
