/*
 * Holds the app's persistent state and the numbers derived from it. The database is stored as JSON
 * under one PlayerPrefs key: it is loaded or generated in Start and rewritten by SaveDatabase
 * after each change. The shown-videos flags are a serialized dictionary under another key, loaded
 * in Awake so they are ready before this object's Start. UpdateCounters derives totals from db.
 * Start polls db.events[0] every 60 seconds to set eventStatus. The remaining flags are plain
 * presence checks on PlayerPrefs keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    public delegate void OnEvenStatusChanged(EventStatus newStatus);
    public event OnEvenStatusChanged OnEventStatusChanged;

    public enum EventStatus { Before, During, After }
    public EventStatus eventStatus;

    public enum Masks { Beetle, Bee, Ladybug, Event };

    /// <summary>
    /// Replaced as a whole in Start; other classes edit it in place and call SaveDatabase to
    /// persist.
    /// </summary>
    [HideInInspector]
    public Database db;
    [HideInInspector]
    public DatabaseController dbController;

    private string json;
    [HideInInspector]
    public int insectCountTotal;
    [HideInInspector]
    public int expeditionsInProgress;
    [HideInInspector]
    public int unlockedFilters;

    [HideInInspector]
    public bool mainMusicIsPlaying;
    [HideInInspector]
    public bool mainAmbienceIsPlaying;
    [HideInInspector]
    public string previousScene = string.Empty;

    public int lastMainSceneItem = 1;

    public bool recordingAllowed = true;

    public static string PLAYERPREFS_KEY_USERHASBEENONBOARDED = "UserHasBeenOnboarded";
    public static string PLAYERPREFS_KEY_USERHASPROFILE = "UserHasProfile";
    public static string PLAYERPREFS_KEY_NOTIFICATIONS = "NotificationsAreSend";
    public static string PLAYERPREFS_KEY_VIDEOSSHOWN = "VideosShown";
    public static string PLAYERPREFS_KEY_DATABASE = "Database";
    public static string PLAYERPREFS_KEY_USERHASBEENSHOWNARBUTTONEXPLANATIONS = "UserHasBeenShownARButtonExplanations";
    
    [HideInInspector]
    public Dictionary<string, List<Insect>> insectsByCategory = new Dictionary<string, List<Insect>>();
    [HideInInspector]
    public Dictionary<string, int> insectCountByCategory = new Dictionary<string, int>();

    [HideInInspector]
    public int availableFilters = 3;
    /// <summary>
    /// Dutch culture set in Start. SaveInsect formats month names with it, so it is null until
    /// Start has run.
    /// </summary>
    public System.Globalization.CultureInfo CustomLanguage;

    private CustomEvent beeCountEvent;

    private Sprite profilePicture;
    private Dictionary<string, bool> videosShown = new Dictionary<string, bool>();

    public static Masks selectedMask = Masks.Bee;

    // Start is called before the first frame update
    void Start() {
        // Has to be assigned before CheckDatabaseExists, which may call GenerateDatabase on it.
        dbController = GetComponent<DatabaseController>();

        CheckDatabaseExists();
        UpdateCounters();
        // Needs db to be loaded first; only the first event is ever polled.
        beeCountEvent = db.events[0];
        // Polls immediately and then every 60 seconds.
        InvokeRepeating("CheckForEvent", 0.0f, 60.0f);
        CustomLanguage = new System.Globalization.CultureInfo("nl-NL");
        // DateTimeFormat.MonthNames requires 13 entries, the last being for a thirteenth month,
        // which is why the final entry is an empty string.
        CustomLanguage.DateTimeFormat.MonthNames = new String[] { "januari", "februari", "maart", "april", "mei", "juni", "juli", "augustus", "september", "oktober", "november", "december", String.Empty };
    }

    private void Awake() {
        if (PlayerPrefs.HasKey(PLAYERPREFS_KEY_VIDEOSSHOWN)) {
            videosShown = Utils.StringToDictionary(PlayerPrefs.GetString(PLAYERPREFS_KEY_VIDEOSSHOWN));
        }
    }

    public void CheckForEvent() {
        // Times are compared as OLE Automation dates. A time exactly equal to the start or end
        // matches no branch, and the previous status is kept.
        if (DateTime.Now.ToOADate() > beeCountEvent.timestampStart && DateTime.Now.ToOADate() < beeCountEvent.timestampEnd) {
            eventStatus = EventStatus.During;
        } else if (DateTime.Now.ToOADate() > beeCountEvent.timestampEnd) {
            eventStatus = EventStatus.After;
        } else if (DateTime.Now.ToOADate() < beeCountEvent.timestampStart) {
            eventStatus = EventStatus.Before;
        }

        // Subscribers are called on every poll, even when the status has not changed.
        if (OnEventStatusChanged != null) {
            OnEventStatusChanged(eventStatus);
        }
    }

    public bool CheckPlayerHasBeenOnboarded() {
        return PlayerPrefs.HasKey(PLAYERPREFS_KEY_USERHASBEENONBOARDED);
    }

    public bool CheckPlayerHasProfile() {
        return PlayerPrefs.HasKey(PLAYERPREFS_KEY_USERHASPROFILE);
    }

    public bool CheckNotificationsAreSend() {
        return PlayerPrefs.HasKey(PLAYERPREFS_KEY_NOTIFICATIONS);
    }

    public bool CheckIfVideoIsShownBefore(string videoName) {
        bool isUnlocked;

        // A missing name leaves isUnlocked false, so an unknown video counts as not shown.
        videosShown.TryGetValue(videoName, out isUnlocked);
        return isUnlocked;
    }

    public bool CheckIfUserHasBeenShownARButtonExplanations() {
        return PlayerPrefs.HasKey(PLAYERPREFS_KEY_USERHASBEENSHOWNARBUTTONEXPLANATIONS);
    }

    public void UpdateVideoShownStatus(string videoName, bool status) {
        videosShown[videoName] = status;
        // The whole dictionary is serialized again on every change.
        PlayerPrefs.SetString(PLAYERPREFS_KEY_VIDEOSSHOWN, Utils.DictionaryToString(videosShown));
    }

    public void ResetUserHasProfile() {
        PlayerPrefs.DeleteKey(PLAYERPREFS_KEY_USERHASPROFILE);
        // Also removes the stored profile image, if there is one.
        if (System.IO.File.Exists(Application.persistentDataPath + "/profileImage.png")) {
            System.IO.File.Delete(Application.persistentDataPath + "/profileImage.png");
        }
    }

    public void ResetUserHasBeenOnboarded() {
        PlayerPrefs.DeleteKey(PLAYERPREFS_KEY_USERHASBEENONBOARDED);
        PlayerPrefs.DeleteKey(PLAYERPREFS_KEY_VIDEOSSHOWN);
        PlayerPrefs.DeleteKey(PLAYERPREFS_KEY_USERHASBEENSHOWNARBUTTONEXPLANATIONS);
        // The in-memory copy is cleared as well; otherwise CheckIfVideoIsShownBefore would keep
        // returning the old flags until the next Awake.
        videosShown.Clear();
    }

    public void UnlockMask(Masks maskName) {
        foreach (Mask mask in db.masks) {
            if (mask.name.Equals(maskName)) {
                mask.unlocked = true;
            }
        }

        // Saved once after the loop, even if no mask matched.
        SaveDatabase();
    }

    private void CheckDatabaseExists() {
        // An existing key is deserialized. Otherwise a database is generated and stored at once,
        // so the next start loads that copy.
        if (PlayerPrefs.HasKey(PLAYERPREFS_KEY_DATABASE)) { // check if database already exists
            json = PlayerPrefs.GetString(PLAYERPREFS_KEY_DATABASE);
            db = JsonUtility.FromJson<Database>(json);
            Debug.Log("Database exists");
        } else {
            db = dbController.GenerateDatabase();
            json = JsonUtility.ToJson(db);

            PlayerPrefs.SetString(PLAYERPREFS_KEY_DATABASE, json);
            Debug.Log("Databse doesn't exist");
            Debug.Log(json);
            Debug.Log(db);
        }
    }

    public void SaveDatabase() {
        json = JsonUtility.ToJson(db);
        PlayerPrefs.SetString(PLAYERPREFS_KEY_DATABASE, json);
    }

    public void ResetDatabase() {
        // Only the stored copy is removed. Unless SaveDatabase runs again first, the next Start
        // finds no key and generates a new database.
        PlayerPrefs.DeleteKey(PLAYERPREFS_KEY_DATABASE);
    }

    public Sprite GetProfilePicture() {
        return profilePicture;
    }

    public void CacheProfilePicture(Sprite profilePicture) {
        this.profilePicture = profilePicture;
    }

    public void UpdateCounters() {
        // The grouping is built on the first call only. Later calls recount the same Insect
        // objects, so unlock changes made on those objects show up.
        if (insectsByCategory.Count == 0) {
            for (int i = 0; i < db.cards.Count; i++) {
                if (insectsByCategory.ContainsKey(db.cards[i].category)) {
                    insectsByCategory[db.cards[i].category].Add(db.cards[i]);
                } else {
                    List<Insect> insects = new List<Insect> { db.cards[i] };
                    insectsByCategory.Add(db.cards[i].category, insects);
                }
            }
        }

        insectCountTotal = 0;
        foreach (KeyValuePair<string, List<Insect>> pair in insectsByCategory) {
            int insectCount = 0;

            for (int i = 0; i < pair.Value.Count; i++) {
                if (pair.Value[i].unlocked) {
                    insectCount++;
                }
            }

            // Example: a category with three cards, two of them unlocked, records 2 and adds 2 to
            // insectCountTotal.
            insectCountByCategory[pair.Key] = insectCount;
            insectCountTotal += insectCount;
            
        }

        // Reset on each call so the count reflects the current db.
        expeditionsInProgress = 0;
        foreach (Expedition expedition in db.expeditions) {
            if (expedition.inProgress) {
                expeditionsInProgress++;
            }
        }

        unlockedFilters = 0;
        foreach (Mask mask in db.masks) {
            if (mask.unlocked) {
                unlockedFilters++;
            }
        }
    }
}
