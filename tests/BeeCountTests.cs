/*
 * xUnit tests that drive the bee count scene through a Session that runs text commands such as
 * click, wait, swipe and type, then check which objects are found, their texts, the video player
 * and the stored database. The helpers build on each other: Menu brings a new user to the main
 * menu and can set the event status through the About screen's cheats, Screen enters the bee count
 * menu past its intro, and Count starts a count from there. Every test opens its own Session in a
 * using statement. SetEvent changes the first event's window in the database directly, so the
 * status moves with the next check.
 */
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class BeeCountTests
{
    // A new user walks into the menu; a cheat of the About screen sets the event (none: the real date, After).
    static Session Menu(string cheat = null)
    {
        // Start launches the game in this session; the three clicks pass the start, permission and
        // profile screens.
        Session s = new Session().Start();
        s.Run("click StartButton", "click AllowButton", "click SkipButton");
        if (cheat != null) Cheat(s, cheat);
        return s;
    }

    /// <summary>
    /// The cheat is the name of a button on the About screen, such as BeeCountBefore,
    /// BeeCountDuring or BeeCountAfter; BackButton returns to the menu.
    /// </summary>
    static void Cheat(Session s, string cheat) { s.Run("click AboutButton", "click ShowCheatsButton", "click " + cheat, "click BackButton"); }

    // The bee count's menu, past the intro.
    static Session Screen(string cheat = null)
    {
        Session s = Menu(cheat);
        // Bijentelling opens the bee count, and ContinueButton leaves its intro video.
        s.Run("click Bijentelling", "click ContinueButton");
        return s;
    }

    // From the menu into a running count: tips, start, the countdown of 5 s.
    static void Count(Session s)
    {
        // During the event the menu shows StartButton and hides PracticeButton, and otherwise the
        // reverse, so the button is chosen from the current status; either one leads to the tips.
        s.Run(s.Game.eventStatus == GameManager.EventStatus.During ? "click StartButton" : "click PracticeButton");
        // The countdown starts at 5 and drops once a second, so waiting 5 s ends it and the count
        // timer is running.
        s.Run("click TipsContinueButton", "click PracticeStartButton", "wait 5");
    }

    /// <summary>
    /// A path counts as shown only when Commands.Find returns an object for it.
    /// </summary>
    static bool Active(string path) { return Commands.Find(path) != null; }
    /// <summary>
    /// The path is passed as the assertion message, so a failure names the object.
    /// </summary>
    static void Shown(params string[] paths) { Assert.All(paths, p => Assert.True(Active(p), p)); }
    static void Hidden(params string[] paths) { Assert.All(paths, p => Assert.False(Active(p), p)); }
    static string Text(string path) { return Commands.Find(path).GetComponent<Text>().text; }
    static VideoPlayer Video() { return Commands.Find("VideoPlayer").GetComponent<VideoPlayer>(); }
    /// <summary>
    /// Checks the panel's image and the one shared VideoPlayer, which must be playing the named
    /// clip.
    /// </summary>
    static void Playing(string image, string clip) { Shown(image); Assert.True(Video().isPlaying); Assert.Equal(clip, Video().clip.name); }

    /// <summary>
    /// Minutes are relative to now and may be negative: SetEvent(s, -5, 25) puts now inside the
    /// window, which gives During; SetEvent(s, -10, -5) gives After. Only the first event is
    /// changed.
    /// </summary>
    static void SetEvent(Session s, double startMinutes, double endMinutes)
    {
        s.Game.db.events[0].timestampStart = DateTime.Now.AddMinutes(startMinutes).ToOADate();
        s.Game.db.events[0].timestampEnd = DateTime.Now.AddMinutes(endMinutes).ToOADate();
    }

    [Fact]
    public void TheScreenFollowsTheEventStatusAlsoWhileOpen()
    {
        using Session s = Screen("BeeCountBefore");
        Assert.StartsWith("Op 13 en 14 april", Text("Balloon"));
        // Before the event the balloon uses size 28; during the event it drops to 25.
        Assert.Equal(28, s.Find<Text>("Balloon").fontSize);
        Shown("JoinButton", "PracticeButton", "CountSign", "SmallSign");
        Hidden("LiveLabel", "StartButton", "LinkButton", "FilterButton");

        SetEvent(s, -5, 25);
        // The screen stays open; 60 s gives it time to see the new window and switch to the During
        // layout.
        s.Run("wait 60");
        Assert.StartsWith("Het is zover", Text("Balloon"));
        Assert.Equal(25, s.Find<Text>("Balloon").fontSize);
        Shown("LiveLabel", "StartButton", "LinkButton", "FilterButton", "UnlockedPanel");
        Hidden("JoinButton", "PracticeButton");

        s.Run("click BackButton");
        // Switching to After needs a fresh visit to the screen.
        Cheat(s, "BeeCountAfter");
        s.Run("click Bijentelling", "click ContinueButton");
        Assert.StartsWith("Ik ben uitgeteld", Text("Balloon"));
        Shown("PracticeButton");
        Hidden("JoinButton", "CountSign", "SmallSign", "LiveLabel", "LinkButton");
    }

    [Fact]
    public void TheIntroPlaysOncePerStatusThenTheMenu()
    {
        using Session s = Menu();
        // Prepare completes on the following frame, so the one-second wait lets the intro start.
        s.Run("click Bijentelling", "wait 1");
        Playing("IntroPanel/IntroVideo", "BeeCountIntro");
        s.Run("click ContinueButton");
        Assert.True(Active("MainPanel") && s.Game.mainMusicIsPlaying);
        // Leaving the intro stops the player and clears looping.
        Assert.False(Active("IntroPanel") || Video().isLooping || Video().isPlaying);

        // A second visit with the same status goes straight to the menu.
        s.Run("click BackButton", "click Bijentelling");
        Shown("MainPanel");
        Hidden("IntroPanel");

        s.Run("click BackButton");
        Cheat(s, "BeeCountDuring");
        s.Run("click Bijentelling", "wait 1");
        // A new status brings its own intro, so it plays again with the During clip.
        Playing("IntroPanel/IntroVideo", "BeeCountIntroDuring");
    }

    [Fact]
    public void JoiningRegistersTheNotificationsAndPlaysTheJoinedVideo()
    {
        using Session s = Screen("BeeCountBefore");
        // Run returns the text the commands printed.
        string output = s.Run("click JoinButton", "wait 1");
        Assert.DoesNotContain("Notification in", output);
        Playing("JoinedPanel/JoinedVideo", "BeeCountJoined");
    }

    [Fact]
    public void PracticeShowsItsVideoOnceThenTipsAndCountsDownIntoTheTimer()
    {
        using Session s = Screen("BeeCountBefore");
        // The first practice opens its video before the tips.
        s.Run("click PracticeButton", "wait 1");
        Playing("PracticeVideoPanel/PracticeVideo", "BeeCountPractice");
        Hidden("Tips");
        // Going back and pressing practice again skips the video, which plays only once.
        s.Run("click PracticeVideoContinueButton", "click BackButton", "click PracticeButton");
        Hidden("PracticeVideoPanel");
        s.Run("click TipsContinueButton", "click PracticeStartButton");
        Assert.Equal("5", Text("CountDown"));
        s.Run("wait 1");
        Assert.Equal("4", Text("CountDown"));
        // Tapping the countdown or going back cancels it: the menu stays, the next start counts from 5.
        foreach (string cancel in new[] { "CountDownButton", "BackButton" })
        {
            // Six seconds is longer than the countdown, so a countdown that was not cancelled
            // would have opened the counting panel.
            s.Run("click " + cancel, "wait 6");
            Shown("MainPanel");
            Hidden("BeeCountingPanel");
            s.Run("click PracticeButton", "click TipsContinueButton", "click PracticeStartButton", "wait 1");
            // After one second it reads 4 again, so the countdown restarted from 5.
            Assert.Equal("4", Text("CountDown"));
        }
        // 1 + 4 = 5 s ends the countdown; the timer then shows the full 30 minutes.
        s.Run("wait 4");
        Assert.Equal("30:00", Text("Counter"));
        Hidden("ReadyPanel");
        s.Run("wait 1");
        Assert.Equal("29:59", Text("Counter"));
    }

    [Fact]
    public void CountingTalliesTheSwipedSpeciesNeverBelowZeroUntilStopped()
    {
        using Session s = Screen();
        Count(s);
        // Species names are numbered from 1, so the first one is Soort 1.
        Assert.Equal("Soort 1", Text("OverlayName"));
        // Swiping to index 2 shows Soort 3; Minus on a count of 0 leaves it at 0.
        s.Run("swipe ViewPort 2", "click MinusButton");
        Assert.Equal("Soort 3", Text("OverlayName"));
        Assert.Equal("Info 3 links", Text("OverlayTextLeft"));
        Assert.Equal("0x gezien", Text("OverlayCount"));
        // Three plusses and one minus: 0 + 3 − 1 = 2.
        s.Run("click PlusButton", "click PlusButton", "click PlusButton", "click MinusButton");
        Assert.Equal("2x gezien", Text("OverlayCount"));
        // No closes the popup and counting goes on; Yes ends the count and asks for a name.
        s.Run("click StopButton", "click NoButton");
        Hidden("StopCountingPopup", "NameCountingPanel");
        s.Run("click StopButton", "click YesButton");
        Shown("NameCountingPanel/NameInput");
    }

    [Fact]
    public void SavingNeedsANameThenLogsTheSeenSpeciesAndResets()
    {
        using Session s = Screen();
        Count(s);
        // One sighting of the species at index 0 and two at index 3, then Save with no name.
        s.Run("click PlusButton", "swipe ViewPort 3", "click PlusButton", "click PlusButton", "click StopButton", "click YesButton", "click SaveButton");
        // The text is set directly, because typed text is trimmed.
        s.Find<InputField>("NameInput").text = " ";
        s.Run("click SaveButton");
        // A blank name saves nothing and keeps the name panel open.
        Assert.Empty(s.Game.db.beeCounts);
        Shown("NameCountingPanel");

        s.Run("type NameInput Tuin", "click SaveButton");
        BeeCount saved = s.Game.db.beeCounts[0];
        Assert.Equal("Tuin", saved.name);
        // Only species that were seen are stored, as id:count; ids start at 1, so index 0 becomes
        // 1:1 and index 3 becomes 4:2.
        Assert.Equal(new[] { "1:1", "4:2" }, saved.insects.Select(i => i.id + ":" + i.count));
        Assert.False(saved.duringEvent);
        Shown("FinishedPanel/FreekImage");
        // After saving, the counting screen is reset: countdown at 5, timer at 30:00 and every
        // species count at 0.
        BeeCountSceneGUIManager gui = s.Find<BeeCountSceneGUIManager>("BeeCountCanvas");
        Assert.Equal("5", gui.countDown.text);
        Assert.Equal("30:00", gui.counter.text);
        Assert.All(gui.container.transform.Cast<Transform>(), t => Assert.Equal(0, t.GetComponent<InsectTypeScript>().count));
    }

    [Fact]
    public void TheTimerRunsDownAndAsksForTheNameWhenItEnds()
    {
        using Session s = Screen();
        Count(s);
        s.Run("click PlusButton");
        // Each 1 s wait resumes on the first frame after it, so the 30 minutes take a little longer.
        s.Run("wait 1700");
        // Steps of half a second, at most 200 of them, until the timer shows exactly 1:05.
        for (int i = 0; i < 200 && Text("Counter") != "1:05"; i++) s.Run("wait 0.5");
        Assert.Equal("1:05", Text("Counter"));
        Hidden("NameCountingPanel");
        // 70 s is more than the 65 s left, so the timer reaches 0:00 and opens the name panel.
        s.Run("wait 70");
        Assert.Equal("0:00", Text("Counter"));
        Shown("NameCountingPanel");
        // The end of the timer stores nothing until a name is saved.
        Assert.Empty(s.Game.db.beeCounts);
        s.Run("type NameInput Balkon", "click SaveButton");
        Assert.Equal("Balkon", s.Game.db.beeCounts[0].name);
        Shown("FinishedPanel");
    }

    [Fact]
    public void TheFirstCountDuringTheEventUnlocksTheEventMask()
    {
        using Session s = Screen("BeeCountDuring");
        Count(s);
        // The final wait gives the finished video a frame to prepare.
        s.Run("click PlusButton", "click StopButton", "click YesButton", "type NameInput Tuin", "click SaveButton", "wait 1");
        // Saving during the event marks the count, completes the event and unlocks the last mask.
        Assert.True(s.Game.db.beeCounts[0].duringEvent && s.Game.db.events[0].completed && s.Game.db.masks.Last().unlocked);
        Playing("FinishedPanel/FreekVideo/FinishedVideo", "BeeCountFinished");
        s.Run("click LogButton");
        // A count made during the event appears in the log as an event item.
        Shown("BeeCountEventLogItem(Clone)");

        // The mask screen shows the event mask unlocked; back from it, the menu comes at once
        // although the intro of the new status (After) was never seen.
        s.Run("click BackButton", "click FilterButton", "wait 2");
        // The event mask is shown without its Lock child.
        Assert.True(Active("EventMask") && !Active("EventMask/Lock"));
        SetEvent(s, -10, -5);
        s.Run("click BackButton");
        Assert.Equal(GameManager.EventStatus.After, s.Game.eventStatus);
        Shown("MainPanel");
        Hidden("IntroPanel");
    }

    /// <summary>
    /// Two counts, Tuin and then Balkon, each with 3 sightings over 2 species.
    /// </summary>
    [Fact]
    public void TheLogNumbersCountsOpensThemAndDeletes()
    {
        using Session s = Screen();
        foreach (string name in new[] { "Tuin", "Balkon" })
        {
            Count(s);
            // Two at index 0, then a swipe to index 1 and one more: 3 sightings of 2 species,
            // ending back at the menu.
            s.Run("click PlusButton", "click PlusButton", "swipe ViewPort 1", "click PlusButton", "click StopButton", "click YesButton", "type NameInput " + name, "click SaveButton", "click BackButton");
        }
        s.Run("click LogButton");
        // The item found is the later count, Balkon, numbered 2.
        Assert.Equal("Balkon", Text("BeeCountLogItem(Clone)/Title"));
        Assert.Equal("2", Text("BeeCountLogItem(Clone)/Number"));
        // Totals cover the whole log: 2 × 3 = 6 sightings, and 2 distinct species (ids 1 and 2).
        Assert.Equal("6 totaal", Text("TotalCount"));
        Assert.Equal("2 soorten", Text("SpeciesCount"));

        s.Run("click BeeCountLogItem(Clone)");
        Assert.Equal("3 Totaal", Text("Total"));
        // Day, month word, then start and end times.
        Assert.Matches(@"^\d+ \w+; \d+:\d\d-\d+:\d\d$", Text("TimeSpan"));
        Assert.Equal("2x gezien", Text("SpecificBeeCountLogItem(Clone)/Count"));
        // A species' picture is loaded from Resources under Bees/ and its id.
        Assert.Equal(Resources.Load<Sprite>("Bees/1"), s.Find<Image>("SpecificBeeCountLogItem(Clone)/Image").sprite);

        s.Run("click SpecificBeeCountLogItem(Clone)/DeleteButton", "click CancelButton");
        Assert.Equal("3 Totaal", Text("Total"));
        s.Run("click SpecificBeeCountLogItem(Clone)/DeleteButton", "click ConfirmButton");
        // Deleting the 2 sightings of species 1 leaves 3 − 2 = 1.
        Assert.Equal("1 Totaal", Text("Total"));
        Assert.Equal("Soort 2", Text("SpecificBeeCountLogItem(Clone)/Title"));

        s.Run("click BackButton");
        // The log total falls to 1 + 3 = 4.
        Assert.Equal("4 totaal", Text("TotalCount"));
        s.Run("click BeeCountLogItem(Clone)/DeleteButton", "click CancelButton");
        Assert.Equal(2, s.Game.db.beeCounts.Count);
        s.Run("click BeeCountLogItem(Clone)/DeleteButton", "click ConfirmButton");
        // With Balkon deleted, Tuin remains and keeps number 1; the total is 3.
        Assert.Equal("Tuin", Text("BeeCountLogItem(Clone)/Title"));
        Assert.Equal("1", Text("BeeCountLogItem(Clone)/Number"));
        Assert.Equal("3 totaal", Text("TotalCount"));
    }

    [Fact]
    public void SharingWritesPicturesAndTheLinkPrintsItsAddress()
    {
        using Session s = Screen("BeeCountDuring");
        // The link button prints the address it opens.
        Assert.Contains("OpenURL: https://", s.Run("click LinkButton"));
        Count(s);
        s.Run("click PlusButton", "click StopButton", "click YesButton", "type NameInput Tuin", "click SaveButton", "click LogButton");
        // Sharing the count, sharing the invite and sharing the event item: three pictures.
        s.Run("click ShareButton", "click InviteButton", "click BeeCountEventLogItem(Clone)", "click ShareButton");
        string[] shared = Directory.GetFiles(Path.Combine(s.DataPath, "Shared"), "*.png");
        Assert.Equal(3, shared.Length);
        // 0x89 is the first byte of the PNG signature.
        Assert.All(shared, f => Assert.Equal(0x89, File.ReadAllBytes(f)[0]));
        Hidden("SharingPanel", "SharingPanelSpecific");
    }

    [Fact]
    public void PopupShowsFormattedOrPlainMessagesAndHides()
    {
        using Session s = new Session();
        GameObject g = new GameObject("Popup");
        CanvasGroup group = g.AddComponent<CanvasGroup>();
        g.AddComponent<Text>();
        Popup popup = g.AddComponent<Popup>();
        popup.CanvasGroup = group;
        popup.Message = g.GetComponent<Text>();
        // Adding the component makes it Popup.Instance.
        Assert.Same(popup, Popup.Instance);

        // Hidden means fully transparent and not catching clicks.
        popup.Hide();
        Assert.Equal(0, group.alpha);
        Assert.False(group.blocksRaycasts);
        // Arguments are placed into the message with composite format items {0}, {1}.
        popup.ShowMessage("Nog {0} dagen tot {1}", 7, "bijentelling");
        Assert.Equal("Nog 7 dagen tot bijentelling", popup.Message.text);
        Assert.Equal(1, group.alpha);
        Assert.True(group.blocksRaycasts);
        // With no arguments the text is kept exactly as written, braces included, a text that
        // string.Format would reject.
        popup.ShowMessage("{zonder} argumenten");
        Assert.Equal("{zonder} argumenten", popup.Message.text);
    }
}
