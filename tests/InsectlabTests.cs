/*
 * Drives the insect collection screen through a scripted Session. It checks the first-visit intro
 * and its music, the collection counter, the category rows, the card carousel and the shareable
 * list of missing cards. Menu and Lab rebuild the starting state by replaying clicks, waits and
 * card tracking, so each test begins from a fresh Session and disposes it at the end. The small
 * helpers wrap Commands.Find to test whether a path resolves, to reach a scroll's moving content,
 * or to work out which item a snap scroll has centred.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

public class InsectlabTests
{
    // A new user walks through the start into the menu.
    static Session Menu()
    {
        // Start is chained so the session is launched before any command runs; the three clicks
        // are the new-user path that Lab builds on.
        Session s = new Session().Start();
        s.Run("click StartButton", "click AllowButton", "click SkipButton");
        return s;
    }

    // The lab past its intro; the cards given (1 to 3) are scanned from the lab's scan button, and back.
    static Session Lab(params int[] scanned)
    {
        Session s = Menu();
        // ContinueButton dismisses the first-visit intro, leaving the lab at its main view.
        s.Run("click Insectenverzameling", "click ContinueButton");
        // With no cards given, the scan screen is never opened.
        if (scanned.Length == 0) return s;
        // The wait lets the scan screen finish loading before any card is tracked.
        s.Run("click ScanButton", "wait 2");
        // Builds target names of the form 00N_InsectN, so card 2 becomes 00 + 2 + _Insect + 2 =
        // 002_Insect2; only single-digit cards fit this pattern.
        foreach (int card in scanned) s.Run("track 00" + card + "_Insect" + card);
        // From a scan opened in the lab, BackButton returns to the lab, where the intro is not
        // shown again.
        s.Run("click BackButton");
        return s;
    }

    /// <summary>
    /// Treats a path as active when Commands.Find resolves it; a false result stands for hidden or
    /// gone.
    /// </summary>
    static bool Active(string path) { return Commands.Find(path) != null; }

    /// <summary>
    /// Returns the first child of the named object, which the tests read as the scroll's moving
    /// content.
    /// </summary>
    static Transform Content(string name) { return Commands.Find(name).transform.GetChild(0); }

    // The index of the item that the snap scroll holds in the middle of its 1080 wide view.
    static int Centred(string snap)
    {
        Transform content = Content(snap);
        // This is the distance of item i from the view's centre at 540 once the content's own
        // offset is added. With the content at x = -1000, an item at 1540 gives |1540 - 540 -
        // 1000| = 0.
        Func<int, float> off = i => Math.Abs(content.GetChild(i).localPosition.x - 540f + content.localPosition.x);
        // OrderBy is stable, so when two items are equally close the lower index wins.
        return Enumerable.Range(0, content.childCount).OrderBy(off).First();
    }

    [Fact]
    public void FirstVisitPlaysTheIntroWithFreekMusicUntilContinuedAndRemembersIt()
    {
        using Session s = Menu();
        // Straight from the menu: the start screen's video music is still fading out, and the lab's takes it over.
        s.Run("click Insectenverzameling", "wait 1");
        VideoPlayer video = s.Find<VideoPlayer>("PanelOnboarding/OnboardingVideo");
        Assert.True(video.isPlaying);
        Assert.True(Active("PanelOnboarding/VideoImage"));
        // mainMusicIsPlaying stays false while the intro's music plays and turns true once the
        // intro is continued past.
        Assert.False(s.Game.mainMusicIsPlaying);
        // The two-space indent in the Show listing pins the music object's depth in the hierarchy,
        // not just its presence.
        Assert.Contains("\n  Music_FreekVideo_FreekVideo\n", s.Show());

        s.Run("click ContinueButton");
        Assert.False(Active("PanelOnboarding"));
        Assert.False(video.isPlaying);
        Assert.True(s.Game.mainMusicIsPlaying);

        // Starting again in the same session keeps saved state. StartButton now leads straight to
        // the menu without the permission and skip steps, and the intro does not come back.
        s.Start();
        s.Run("click StartButton", "click Insectenverzameling");
        Assert.Equal("InsectlabScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(Active("PanelOnboarding"));
    }

    [Fact]
    public void ComingBackFromTheScanSceneSkipsTheIntro()
    {
        using Session s = Menu();
        s.Run("click Insectenverzameling", "click ScanButton");
        // The scan screen opened from the lab has recorded the lab as previousScene before the
        // back click below.
        Assert.Equal("InsectlabScene", s.Game.previousScene);
        s.Run("wait 2", "click BackButton");
        Assert.True(Active("InsectlabCanvas/TopText"));
        Assert.False(Active("PanelOnboarding"));
    }

    [Fact]
    public void TopTextCountsTheCollection()
    {
        using Session s = Lab();
        // The counter reads unlocked over total; a new user has none of the 40 cards.
        Assert.Contains("TopText \"Gespaard: 0 / 40\"", s.Show());
        // The about screen's cheats unlock every card. Reopening the lab needs no ContinueButton
        // because the intro has already been seen.
        s.Run("click BackButton", "click AboutButton", "click ShowCheatsButton", "click UnlockAllCards",
            "click HideCheatsButton", "click BackButton", "click Insectenverzameling");
        Assert.Contains("TopText \"Gespaard: 40 / 40\"", s.Show());
    }

    [Fact]
    public void RowsFollowTheDatabaseAndUnlockedCardsLoseTheirCover()
    {
        using Session s = Lab(1, 2, 3);
        Assert.Contains("TopText \"Gespaard: 3 / 40\"", s.Show());
        Transform rows = Commands.Find("CategoryRows").transform;
        // Each row title ends with unlocked over four. Cards 1 to 3 all sit in the first category,
        // so only that row reads 3/4.
        string[] expected = { "IN HUIS   3/4", "TUIN & BALKON   0/4", "AKKER   0/4", "BOOMGAARD   0/4", "IN DE KAS   0/4",
            "SLOOT   0/4", "BOS & HEI   0/4", "BUITENLAND   0/4", "ZELDZAAM   0/4", "NEPINSECTEN   0/4" };
        Assert.Equal(expected, rows.Cast<Transform>().Select(r => r.Find("Title").GetComponent<Text>().text));
        // Row 2 holds cards 9 to 12, the third group of four, whose sprite names join number,
        // category and insect name.
        Transform akker = rows.GetChild(2).Find("CategoryViewport/CategoryCards");
        Assert.Equal(new[] { "9_akker_Insect 9", "10_akker_Insect 10", "11_akker_Insect 11", "12_akker_Insect 12" },
            akker.Cast<Transform>().Select(c => c.Find("Image").GetComponent<Image>().sprite.name));
        // Lists, for row r, whether each card's cover is still shown; true means the card is
        // locked.
        Func<int, bool[]> covers = r => rows.GetChild(r).Find("CategoryViewport/CategoryCards").Cast<Transform>().Select(c => c.Find("Cover").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { false, false, false, true }, covers(0));
        Assert.Equal(new[] { true, true, true, true }, covers(2));
        Transform plaatjes = Content("CardCarousel");
        // The carousel follows the same state: index 2 is card 3, which is unlocked, and index 3
        // is card 4, which is still covered.
        Assert.False(plaatjes.GetChild(2).Find("PlaatjeCover").gameObject.activeSelf);
        Assert.True(plaatjes.GetChild(3).Find("PlaatjeCover").gameObject.activeSelf);
    }

    [Fact]
    public void CarouselNumbersTheCardsAndKeepsTheCategoryBarInStep()
    {
        using Session s = Lab();
        Transform cards = Content("CardCarousel");
        // There is one carousel child per card.
        Assert.Equal(40, cards.childCount);
        Transform tenth = cards.GetChild(9);
        // The tenth child is card 10. Its two sides are numbered 10.1 and 10.2, and its cover
        // shows the sprite of its category.
        Assert.Equal("10.1", tenth.Find("Plaatje/NumberLeft").GetComponent<Text>().text);
        Assert.Equal("10.2", tenth.Find("PlaatjeCover/NumberRight").GetComponent<Text>().text);
        Assert.Equal("INSECT 10", tenth.Find("InsectName").GetComponent<Text>().text);
        Assert.Equal("akker", tenth.Find("PlaatjeCover").GetComponent<Image>().sprite.name);
        // The category bar has one item per category: ten for the 40 cards.
        Assert.Equal(10, Content("CategoryBar").childCount);

        s.Run("swipe CardCarousel 9", "wait 2");
        // Card index 9 is card 10, and 9 / 4 = 2 puts it in the third category, so the bar follows
        // to index 2.
        Assert.Equal(9, Centred("CardCarousel"));
        Assert.Equal(2, Centred("CategoryBar"));

        s.Run("swipe CategoryBar 5", "wait 2");
        Assert.Equal(5, Centred("CategoryBar"));
        // Choosing category 5 moves the carousel to that category's first card, 5 × 4 = 20.
        Assert.Equal(20, Centred("CardCarousel"));
    }

    [Fact]
    public void SharingTheMissingCardsCapturesTheListAndClosingRemovesIt()
    {
        using Session s = Lab(1, 3);
        s.Run("click MissingCardsButton");
        Assert.True(Active("PopupMissingCards"));
        // Run returns the output of its commands, so the share log can be checked; the wait lets
        // the capture finish.
        string shared = s.Run("click ShareButton", "wait 0.5");
        // The shared PNG lands in the Shared folder under the session's data path, and exactly one
        // is written.
        Assert.Contains("NatShare: shared " + Path.Combine(s.DataPath, "Shared"), shared);
        Assert.Single(Directory.GetFiles(Path.Combine(s.DataPath, "Shared"), "*.png"));
        // After sharing, the popup is gone, the panel stays open with its capture title hidden,
        // and the back button shows again.
        Assert.False(Active("PopupMissingCards"));
        Assert.True(Active("MissingCardsPanel"));
        Assert.False(Active("MissingCardsPanel/CaptureTitle"));
        Assert.True(Active("BackButton"));

        Transform tiles = Commands.Find("MissingCardsContainer").transform;
        // Cards 1 and 3 are unlocked, so 40 - 2 = 38 tiles remain.
        Assert.Equal(38, tiles.childCount);
        // The missing cards run 2, 4, 5, 6, 7, 8 and on, so tile 0 is card 2 and tile 5 is card 8,
        // each labelled with both side numbers.
        Assert.Equal("2.1\n2.2", tiles.GetChild(0).GetComponentInChildren<Text>().text);
        Assert.Equal("8.1\n8.2", tiles.GetChild(5).GetComponentInChildren<Text>().text);
        // The expected positions give five tiles per row, 120 apart from x = 100. Tile 4 sits at
        // 100 + 4 × 120 = 580 on the first row, and tile 5 starts the next row at x = 100, y =
        // -120.
        Assert.Equal(new Vector3(580, 0, 0), tiles.GetChild(4).localPosition);
        Assert.Equal(new Vector3(100, -120, 0), tiles.GetChild(5).localPosition);

        s.Run("click ClosePanelButton");
        Assert.False(Active("MissingCardsPanel"));
        // Closing removes every tile from the container, not just the panel.
        Assert.Equal(0, tiles.childCount);
    }

    [Fact]
    public void MissingCardTilesTakeTheirCategoryColour()
    {
        using Session s = Lab();
        // With nothing unlocked, all 40 cards are missing, so the tiles run in card order, four
        // per category.
        s.Run("click MissingCardsButton", "click ShareButton");
        Transform tiles = Commands.Find("MissingCardsContainer").transform;
        // Holds ten RGB triples from 0 to 255, one per category, read three at a time from index c
        // × 3.
        int[] rgb = { 170, 158, 59, 140, 146, 199, 111, 198, 213, 241, 149, 183, 16, 187, 239,
            236, 104, 55, 213, 89, 142, 162, 198, 23, 239, 125, 88, 107, 145, 141 };
        for (int c = 0; c < 10; c++)
        {
            // Tile c × 4 + 3 is the last card of category c; for example, tile 11 belongs to
            // category 2.
            Color color = tiles.GetChild(c * 4 + 3).GetComponent<Image>().color;
            // Each byte is scaled to 0–1 by dividing by 255f, and alpha is left at its default of
            // 1.
            Assert.Equal(new Color(rgb[c * 3] / 255f, rgb[c * 3 + 1] / 255f, rgb[c * 3 + 2] / 255f), color);
        }
    }
}
