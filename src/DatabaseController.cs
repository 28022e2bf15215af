/*
 * Produces the app's Database, loading the database JSON text asset from Resources when one exists
 * and otherwise building default data in code. The default has eight expeditions with ids 0 to 7,
 * none in progress and each with empty tip and insect lists. It also has one bee-count event and
 * four masks, of which only the bee mask starts unlocked; its cards and bee-count lists are empty.
 * A static helper pulls the first run of digits from a string as an int.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class DatabaseController : MonoBehaviour
{
    public Database GenerateDatabase()
    {
        // Resources.Load returns null when no text asset named database exists, which sends
        // control to the built default.
        TextAsset db = Resources.Load<TextAsset>("database");

        if (db != null)
        {
            // The asset's text is read as JSON shaped like Database; nothing here checks for
            // missing lists.
            Database database = JsonUtility.FromJson<Database>(db.text);
            return database;
        }

        // All five lists are created empty so later code can add to them; cards and beeCounts stay
        // empty.
        Database db2 = new Database
        {
            expeditions = new System.Collections.Generic.List<Expedition>(),
            events = new System.Collections.Generic.List<CustomEvent>(),
            cards = new System.Collections.Generic.List<Insect>(),
            masks = new System.Collections.Generic.List<Mask>(),
            beeCounts = new System.Collections.Generic.List<BeeCount>()
        };

        // Expeditions

        var safari0 = new Expedition
        {
            id = 0,
            name = "Huis safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        // Each expedition id equals its index in the list; ExpeditionProgressIndicator looks
        // expeditions up by list index.
        db2.expeditions.Add(safari0);

        var safari1 = new Expedition
        {
            id = 1,
            name = "Tuin safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari1);

        var safari2 = new Expedition
        {
            id = 2,
            name = "Akker safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari2);

        var safari3 = new Expedition
        {
            id = 3,
            name = "Boomgaard safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari3);

        var safari4 = new Expedition
        {
            id = 4,
            name = "Kas safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari4);

        var safari5 = new Expedition
        {
            id = 5,
            name = "Sloot safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari5);

        var safari6 = new Expedition
        {
            id = 6,
            name = "Bos safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari6);

        var safari7 = new Expedition
        {
            id = 7,
            name = "Hei safari",
            inProgress = false,
            yourInsects = new System.Collections.Generic.List<Insect>(),
            tips = new System.Collections.Generic.List<Tip>()
        };

        db2.expeditions.Add(safari7);

        // Events

        var evt1 = new CustomEvent
        {
            name = "Bijentelling",
            active = false,
            finished = false,
            completed = false,
            timestampStart = new System.DateTime(2019, 4, 13).ToOADate(),
            timestampEnd = new System.DateTime(2019, 4, 15).ToOADate()
        };

        // Start and end are stored as OA dates. EventGUIManager takes events[0], compares these
        // times with the current time for its countdown, and sets the active and finished flags
        // from them.
        db2.events.Add(evt1);

        var m1 = new Mask
        {
            name = GameManager.Masks.Beetle,
            unlocked = false
        };

        var m2 = new Mask
        {
            name = GameManager.Masks.Bee,
            unlocked = true
        };

        var m3 = new Mask
        {
            name = GameManager.Masks.Ladybug,
            unlocked = false
        };

        var m4 = new Mask
        {
            name = GameManager.Masks.Event,
            unlocked = false
        };

        // Masks are added in the order Beetle, Bee, Ladybug, Event.
        db2.masks.Add(m1);
        db2.masks.Add(m2);
        db2.masks.Add(m3);
        db2.masks.Add(m4);

        return db2;
    }

    static int ExtractNumber(string text)
    {
        // Finds the first run of decimal digits; for example, "card12b34" gives 12. With no digits
        // the match is empty, TryParse fails and the result is 0, as it also is for a digit run
        // too large for an int.
        Match match = Regex.Match(text, @"\d+");
        if (match == null)
        {
            return 0;
        }
        else
        {
            return int.TryParse(match.Value, out var number) ? number : 0;
        }
    }
}
