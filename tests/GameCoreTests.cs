/*
 * Tests for the game core: creating, saving and reloading the database, the defaults built when no
 * database file exists, the event status check and its listeners, the string form of the video
 * flags, and the counters derived from the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class GameCoreTests
{
    [Fact]
    public void FirstStartMakesAndStoresTheDatabaseAndASecondStartLoadsIt()
    {
        using Session s = new Session().Start();
        // The first start logs that no database exists and builds one with 40 cards.
        Assert.Contains("Databse doesn't exist", s.Output.ToString());
        Assert.Equal(40, s.Game.db.cards.Count);
        Assert.True(PlayerPrefs.HasKey(GameManager.PLAYERPREFS_KEY_DATABASE));
        s.Game.db.cards[4].unlocked = true;
        s.Game.SaveDatabase();

        s.Start();
        Assert.Contains("Database exists", s.Output.ToString());
        Assert.True(s.Game.db.cards[4].unlocked);
        // The counters are computed again from the loaded data, so the one unlocked card gives a
        // total of 1.
        Assert.Equal(1, s.Game.insectCountTotal);
    }

    [Fact]
    public void WithoutADatabaseFileTheDefaultsAreBuilt()
    {
        using Session s = new Session();
        // With DataPath as the current directory there is no database file, so the defaults are
        // built.
        Directory.SetCurrentDirectory(s.DataPath);
        GameObject g = new GameObject("GameManager");
        g.AddComponent<DatabaseController>();
        GameManager game = g.AddComponent<GameManager>();
        // One frame of 0.1 s runs the components' start-up.
        Engine.Frame(0.1f);

        Assert.Equal(8, game.db.expeditions.Count);
        Assert.Equal("Bijentelling", game.db.events[0].name);
        Assert.Empty(game.db.cards);
        // By default only the second mask is unlocked, which gives one unlocked filter.
        Assert.Equal(new[] { false, true, false, false }, game.db.masks.ConvertAll(m => m.unlocked));
        Assert.Equal(1, game.unlockedFilters);
    }

    [Fact]
    public void CheckForEventFollowsTheEventWindowAndTellsItsListeners()
    {
        using Session s = new Session().Start();
        GameManager game = s.Game;
        List<GameManager.EventStatus> told = new List<GameManager.EventStatus>();
        // Every status change is collected in order.
        game.OnEventStatusChanged += told.Add;
        CustomEvent ev = game.db.events[0];

        // The start is 5 minutes away: Before.
        ev.timestampStart = DateTime.Now.AddMinutes(5).ToOADate();
        ev.timestampEnd = DateTime.Now.AddMinutes(35).ToOADate();
        game.CheckForEvent();
        // The start is 5 minutes ago and the end still 35 minutes away: During.
        ev.timestampStart = DateTime.Now.AddMinutes(-5).ToOADate();
        game.CheckForEvent();
        // The end is 1 minute ago: After.
        ev.timestampEnd = DateTime.Now.AddMinutes(-1).ToOADate();
        game.CheckForEvent();

        Assert.Equal(new[] { GameManager.EventStatus.Before, GameManager.EventStatus.During, GameManager.EventStatus.After }, told);
    }

    [Fact]
    public void VideoFlagsSurviveTheirStringForm()
    {
        Dictionary<string, bool> d = new Dictionary<string, bool> { { "intro", true }, { "bees", false } };
        Assert.Equal(d, Utils.StringToDictionary(Utils.DictionaryToString(d)));
        // An empty string gives an empty dictionary.
        Assert.Empty(Utils.StringToDictionary(string.Empty));
    }

    [Fact]
    public void UpdateCountersCountsUnlockedCardsExpeditionsAndMasks()
    {
        using Session s = new Session().Start();
        GameManager game = s.Game;
        game.db.cards[0].unlocked = true;
        game.db.cards[1].unlocked = true;
        // Cards 0 and 1 fall in the category in huis, and card 39 in nepinsecten.
        game.db.cards[39].unlocked = true;
        game.db.expeditions[3].inProgress = true;
        game.db.masks[0].unlocked = true;
        game.UpdateCounters();

        Assert.Equal(3, game.insectCountTotal);
        Assert.Equal(2, game.insectCountByCategory["in huis"]);
        Assert.Equal(1, game.insectCountByCategory["nepinsecten"]);
        Assert.Equal(0, game.insectCountByCategory["akker"]);
        Assert.Equal(1, game.expeditionsInProgress);
        // Mask 0 plus the mask unlocked by default makes 2.
        Assert.Equal(2, game.unlockedFilters);
    }
}
