/*
 * Checks how SoundManager and MusicManager play, place and remove sounds and music, as seen in the
 * Show listing. There, each sound object appears as 2D_Sound_, 3D_Sound_ or Music_ followed by its
 * name twice. ToMenu walks a new user to the menu and returns that listing. Count matches whole
 * lines holding only a name at any indent, so a line that mentions the name among other text is
 * not counted. Tests drive the app's buttons and also call the managers, InsectController and
 * Music containers directly within one session.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundTests
{
    static string ToMenu(Session s)
    {
        // The listing is taken right after SkipButton, while that click's sound is still alive.
        return s.Run("click StartButton", "click AllowButton", "click SkipButton", "show");
    }

    static int Count(string shown, string name)
    {
        // With Multiline, ^ *name$ matches a line that holds only the name after any indent.
        return Regex.Matches(shown, "^ *" + name + "$", RegexOptions.Multiline).Count;
    }

    [Fact]
    public void AButtonSoundPlaysAsA2DChildOfTheKeptObjectAndGoesAfterItsClip()
    {
        using Session s = new Session().Start();
        // The two-space indent places the sound directly under a top-level object in the listing.
        Assert.Contains("\n  2D_Sound_ContinueButton_ContinueButton\n", ToMenu(s));
        // The button sound object is gone within a second, once its clip has finished.
        Assert.Equal(0, Count(s.Run("wait 1", "show"), "2D_Sound_ContinueButton_ContinueButton"));

        // The carousel item's second listener plays through the canvas's SoundTriggerFromUIButton.
        string shown = s.Run("click Insectenverzameling", "show");
        Assert.Contains("Scene: InsectlabScene", shown);
        Assert.Contains("\n  2D_Sound_ContinueButtonGaNaar_ContinueButtonGaNaar\n", shown);
        // This sound too is gone within 0.6 s.
        Assert.Equal(0, Count(s.Run("wait 0.6", "show"), "2D_Sound_ContinueButtonGaNaar_ContinueButtonGaNaar"));

        // Leaving a screen by its back button plays the back sound, its second listener.
        foreach (string path in new[] { "BackButton", "AboutButton;BackButton", "ProfileButton;BackButton",
            "Insectensafari;OnboardingContinueButton;BackToMenuButton", "Bijentelling;ContinueButton;BackButton",
            "ScanButton;BackButton", "ScanButton;ButtonFaceMask;BackButton" })
        {
            string[] clicks = path.Split(';');
            // Every click but the last navigates with a one-second wait. Each path starts where
            // the previous one ended, and its last click must change the scene and leave exactly
            // one back sound.
            foreach (string click in clicks.Take(clicks.Length - 1)) s.Run("click " + click, "wait 1");
            string scene = SceneManager.GetActiveScene().name;
            shown = s.Run("click " + clicks.Last(), "show");
            Assert.NotEqual(scene, SceneManager.GetActiveScene().name);
            Assert.Equal(1, Count(shown, "2D_Sound_BackButton_BackButton"));
            // The wait lets this back sound end before the next path counts.
            s.Run("wait 1");
        }
    }

    [Fact]
    public void TheSafariAmbienceLoopsUntilTheScreenStopsItThenFadesOutAndGoes()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        string shown = s.Run("click Insectensafari", "click OnboardingContinueButton", "wait 2", "show");
        // The safari ambience exists as one looping object while the safari menu is shown.
        Assert.Equal(1, Count(shown, "2D_Sound_SafariMenuAmbience_SafariMenuAmbience"));
        AudioSource source = s.Find<AudioSource>("2D_Sound_SafariMenuAmbience_SafariMenuAmbience");
        Assert.True(source.isPlaying && source.loop);

        // After leaving, IsSoundPlaying reports it stopped, but the object stays while its volume
        // fades; at 0.4 s the volume lies between 0.01 and 0.3.
        s.Run("click BackToMenuButton", "wait 0.4");
        Assert.False(SoundManager.instance.IsSoundPlaying("SafariMenuAmbience"));
        Assert.Equal(1, Count(s.Show(), "2D_Sound_SafariMenuAmbience_SafariMenuAmbience"));
        Assert.InRange(source.volume, 0.01f, 0.3f);
        // By two seconds after leaving, the faded object has been removed.
        Assert.Equal(0, Count(s.Run("wait 1.6", "show"), "2D_Sound_SafariMenuAmbience_SafariMenuAmbience"));

        // Played again while it loops, the bee count's ambience replaces its earlier copy, and leaving stops it.
        shown = s.Run("click Bijentelling", "click ContinueButton", "click AmbienceButton", "wait 2.2", "show");
        // Only one bee count ambience object exists after AmbienceButton plays it again.
        Assert.Equal(1, Count(shown, "2D_Sound_BijentellingMenu_BijentellingMenu"));
        // Going back from the bee count removes it.
        Assert.Equal(0, Count(s.Run("click BackButton", "wait 2.2", "show"), "2D_Sound_BijentellingMenu_BijentellingMenu"));
    }

    [Fact]
    public void ASoundWithACooldownIsRefusedWhileTheCooldownRuns()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        // The menu canvas's SoundTriggerFromUIButton plays sounds by name.
        SoundTriggerFromUIButton trigger = s.Find<SoundTriggerFromUIButton>("MainCanvas");
        trigger.PlaySound("TopBarTick");
        // The second call falls inside TopBarTick's cooldown and is refused with a warning, so
        // only one object exists.
        trigger.PlaySound("TopBarTick");
        Assert.Contains("Warning: Sound could not be located", s.Output.ToString());
        Assert.Equal(1, Count(s.Show(), "2D_Sound_TopBarTick_TopBarTick"));
        // After 0.2 s the cooldown has passed, so a third call adds a second object.
        s.Run("wait 0.2");
        trigger.PlaySound("TopBarTick");
        Assert.Equal(2, Count(s.Show(), "2D_Sound_TopBarTick_TopBarTick"));
    }

    [Fact]
    public void AnInsectSoundPlaysIn3DOnItsTargetAtTheSlowedPitchInSlowMotion()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        // The insect is assembled by hand under a card object, with a Model animator and a sound
        // target at local (0, 1, 2).
        GameObject card = new GameObject("001_Insect 1");
        InsectController insect = Make.Add<InsectController>("Insect", card.transform);
        Make.Add<Animator>("Model", insect.transform);
        insect.slowMotionFlag = true;
        insect.insectSoundTargetTransform = Make.Object("SoundTarget", insect.transform).transform;
        insect.insectSoundTargetTransform.localPosition = new Vector3(0f, 1f, 2f);
        insect.insectSoundIdle = Resources.Load<Sound>("Audio/Containers/Sound/SFX/Insects/Insect1_Idle");
        insect.insectSoundSpecialMove = Resources.Load<Sound>("Audio/Containers/Sound/SFX/Insects/Insect1_SpecialMove");
        // The wait lets the new objects run a frame before any sound is played.
        s.Run("wait 0.1");

        insect.InsectSoundPlayIdle();
        // The idle sound is parented under SoundTarget, as the nested indents show.
        Assert.Contains("\n    SoundTarget\n      3D_Sound_Insect1_Idle_Insect1_Idle\n", s.Show());
        AudioSource idle = insect.insectSoundIdle.source;
        // A spatialBlend of 1 makes the sound fully 3D.
        Assert.Equal(1f, idle.spatialBlend);
        Assert.Equal(1f, idle.pitch);

        insect.ToggleSlowMotion();
        // Toggling slow motion lowers the playing idle sound's pitch to 0.2.
        Assert.Equal(0.2f, idle.pitch, 3);
        insect.InsectSoundPlaySpecialMove();
        AudioSource move = insect.insectSoundSpecialMove.source;
        // The special-move sound is placed at SoundTarget's world position without being parented,
        // and it also starts at pitch 0.2.
        Assert.Equal(new Vector3(0f, 1f, 2f), move.transform.position);
        Assert.Null(move.transform.parent);
        Assert.Equal(0.2f, move.pitch, 3);

        // Toggling back restores pitch 1, and stopping the idle removes its object within 0.5 s.
        insect.ToggleSlowMotion();
        Assert.Equal(1f, idle.pitch);
        insect.InsectSoundStopIdle();
        Assert.DoesNotContain("3D_Sound_Insect1_Idle", s.Run("wait 0.5", "show"));
    }

    [Fact]
    public void TheMainThemeStartsOnceTheVideoMusicStopsItAndTheMenuBringsItBack()
    {
        using Session s = new Session().Start();
        // The theme starts once on reaching the menu, and returning from About adds no second
        // copy.
        Assert.Equal(1, Count(ToMenu(s), "Music_MainMenu_MainMenu"));
        Assert.Equal(1, Count(s.Run("click AboutButton", "click BackButton", "wait 1", "show"), "Music_MainMenu_MainMenu"));

        // The safaris' first visit plays the video music (a stop during the theme's fade-in is slower).
        string shown = s.Run("click Insectensafari", "wait 2", "show");
        Assert.Contains("Scene: ExpeditionsScene", shown);
        Assert.Equal(1, Count(shown, "Music_FreekVideo_FreekVideo"));
        Assert.Equal(0, Count(shown, "Music_MainMenu_MainMenu"));
        Assert.Equal(0, Count(shown, "2D_Sound_MainMenuAmbience_MainMenuAmbience"));

        // Back in the menu, the video music is gone, and the theme and the menu ambience are back,
        // one of each.
        shown = s.Run("click OnboardingContinueButton", "click BackToMenuButton", "wait 1", "show");
        Assert.Contains("Scene: MainScene", shown);
        Assert.Equal(0, Count(shown, "Music_FreekVideo_FreekVideo"));
        Assert.Equal(1, Count(shown, "Music_MainMenu_MainMenu"));
        Assert.Equal(1, Count(shown, "2D_Sound_MainMenuAmbience_MainMenuAmbience"));

        // Played again while it fades out, the theme fades back in on the same source (as a cancelled
        // bee count does); stopped during that fade-in, it is gone once its fade-out time has passed.
        Music theme = Resources.Load<Music>("Audio/Containers/Music/MainMenu");
        // The source is kept so the replay below can be checked to reuse it.
        AudioSource source = theme.mainSource;
        MusicManager.instance.StopMusic("MainMenu");
        s.Run("wait 0.4");
        MusicManager.instance.PlayMusic("MainMenu");
        Assert.Equal(1, Count(s.Run("wait 0.2", "show"), "Music_MainMenu_MainMenu"));
        // Assert.Same checks that the container still holds the very same AudioSource after the
        // replay.
        Assert.Same(source, theme.mainSource);
        MusicManager.instance.StopMusic("MainMenu");
        // Stopped during its fade-in, the theme is gone within a second.
        Assert.Equal(0, Count(s.Run("wait 1", "show"), "Music_MainMenu_MainMenu"));
    }

    [Fact]
    public void AnIntroPlaysBeforeTheMainClipAndAnOutroAfterTheStopThatFadesOut()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        Music ar = Resources.Load<Music>("Audio/Containers/Music/ARMode");
        // ARMode plays its intro first; after 0.6 s the intro has ended and the looping main clip
        // has taken over.
        MusicManager.instance.PlayMusic("ARMode");
        s.Run("wait 0.1");
        Assert.True(ar.introSource.isPlaying);
        Assert.False(ar.mainSource.isPlaying || ar.outroSource.isPlaying);
        s.Run("wait 0.5");
        Assert.False(ar.introSource.isPlaying);
        Assert.True(ar.mainSource.isPlaying && ar.mainSource.loop);

        s.Run("wait 1");
        // A fade-out shorter than the outro leaves the outro to play to its end.
        ar.fadeOutTime = 0.3f;
        MusicManager.instance.StopMusic("ARMode");
        s.Run("wait 0.1");
        Assert.True(ar.outroSource.isPlaying);
        // Shortly after the stop, the outro plays while the main clip fades, its volume between
        // 0.01 and 0.45.
        Assert.InRange(ar.mainSource.volume, 0.01f, 0.45f);
        Assert.Equal(1, Count(s.Run("wait 0.1", "show"), "Music_ARMode_ARMode"));
        // The music object stays while the outro plays and is gone a second later.
        Assert.Equal(0, Count(s.Run("wait 1", "show"), "Music_ARMode_ARMode"));

        // With two tracks in their intros, stopping the first cancels its own main clip only.
        Music video = Resources.Load<Music>("Audio/Containers/Music/FreekVideo");
        // FreekVideo is given ARMode's intro so that both tracks are in their intros when ARMode
        // is stopped.
        video.intro = ar.intro;
        MusicManager.instance.PlayMusic("ARMode");
        MusicManager.instance.PlayMusic("FreekVideo");
        MusicManager.instance.StopMusic("ARMode");
        s.Run("wait 0.6");
        // Once the intros end, only FreekVideo's main clip plays.
        Assert.False(ar.mainSource.isPlaying);
        Assert.True(video.mainSource.isPlaying);
    }

    [Fact]
    public void EveryNameTheScriptsPlayFindsAContainerWithItsClip()
    {
        using Session s = new Session().Start();
        ToMenu(s);
        // Reflection reads the private flavourClips array from a fresh InsectController, so every
        // flavour voice over is covered.
        string[] flavours = (string[])typeof(InsectController).GetField("flavourClips", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Make.Add<InsectController>("Insect"));
        // These names are played as 2D sounds, together with VO_Flavour_ plus each flavour name.
        string[] flat = ("ARMinus ARPlus BackButton BackButtonFast BijenPlusAndMinusCount BijentellingMenu CameraOpen CameraOpenButton " +
            "CaptureButton1 CaptureButton2 CollectPlaatje ConfirmDeleteButton ContinueButton ContinueButtonGaNaar DeleteInsectButton " +
            "InfoButton InputInsectNameButton InsectSpawn LockedButton MainMenuAmbience PhotoFilterButton PlayAnimation " +
            "PlusAndMinusCount Popup SafariMenuAmbience ScanButton ShareWithYourFriends SlowDownButtonDown SlowDownButtonUp " +
            "StartCounting TopBarTick VO_Insect1_1 VO_Insect1_2 VO_Insect2_1 VO_Insect2_2 VO_Insect3_1 VO_Insect3_2").Split(' ');
        // These names are played as 3D sounds under SoundManager's transform.
        string[] spatial = "Insect1_Idle Insect1_SpecialMove Insect2_Idle Insect2_SpecialMove Insect2_JoystickTakeOff Insect2_JoystickMoving Insect3_Idle".Split(' ');
        // The theme is stopped and given two seconds to go, and the listing taken then records the
        // 2D sounds already alive.
        MusicManager.instance.StopMusic("MainMenu");
        string before = s.Run("wait 2", "show");
        // Only output written after this point is searched for warnings.
        int from = s.Output.GetStringBuilder().Length;
        foreach (string name in flat.Concat(flavours.Select(f => "VO_Flavour_" + f))) SoundManager.instance.PlaySound(name);
        foreach (string name in spatial) SoundManager.instance.PlaySound(name, SoundManager.instance.transform);
        foreach (string name in new[] { "MainMenu", "ARMode", "FreekVideo" }) MusicManager.instance.PlayMusic(name);
        string shown = s.Show();
        Assert.DoesNotContain("Warning", s.Output.ToString().Substring(from));
        // The rise in 2D sounds at the two-space indent must equal the number of names played, so
        // each name found its container.
        Assert.Equal(flat.Length + flavours.Length, Regex.Matches(shown, "^  2D_Sound_", RegexOptions.Multiline).Count - Regex.Matches(before, "^  2D_Sound_", RegexOptions.Multiline).Count);
        Assert.Equal(spatial.Length, Regex.Matches(shown, "^ *3D_Sound_", RegexOptions.Multiline).Count);
        // Every AudioSource under SoundManager must hold a clip exactly 0.5 s long.
        Assert.All(SoundManager.instance.GetComponentsInChildren<AudioSource>(), a => Assert.Equal(0.5f, a.clip.length));
    }
}
