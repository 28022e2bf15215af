/*
 * Debug panel actions that edit the loaded game database directly. They lock or unlock every card
 * or mask, reset stored data and flags, and move the first event's time window so each bee count
 * state can be tested. The lock and unlock loops save the database and then refresh the counters.
 * The timing actions rewrite ev and then ask the game manager to check the event again.
 */
using UnityEngine;

public class CheatsGUIManager : GUIManager
{
    CustomEvent ev;

    new void Start()
    {
        // Hides the base Start with new and takes the first event, so the events list needs at
        // least one entry before this runs.
        ev = gameManager.db.events[0];
    }

    #region Button Handlers

    public void cheat_UnlockAllCards()
    {
        for (int i = 0; i < gameManager.db.cards.Count; i++) {
            gameManager.db.cards[i].unlocked = true;
        }
        gameManager.SaveDatabase();
        gameManager.UpdateCounters();
    }

    public void cheat_LockAllCards()
    {
        for (int i = 0; i < gameManager.db.cards.Count; i++) {
            gameManager.db.cards[i].unlocked = false;
        }
        gameManager.SaveDatabase();
        gameManager.UpdateCounters();
    }

    public void cheat_UnlockAllMasks()
    {
        for (int i = 0; i < gameManager.db.masks.Count; i++) {
            gameManager.db.masks[i].unlocked = true;
        }
        gameManager.SaveDatabase();
        gameManager.UpdateCounters();
    }

    public void cheat_LockAllMasks()
    {
        for (int i = 0; i < gameManager.db.masks.Count; i++) {
            gameManager.db.masks[i].unlocked = false;
        }
        gameManager.SaveDatabase();
        gameManager.UpdateCounters();
    }

    public void cheat_ResetDatabase()
    {
        gameManager.ResetDatabase();
    }

    public void cheat_ResetProfile()
    {
        gameManager.ResetUserHasProfile();
    }

    public void cheat_ResetOnboarding()
    {
        gameManager.ResetUserHasBeenOnboarded();
    }

    /// <summary>
    /// Creates a 30-minute window that has not opened yet, stored as OLE Automation date values.
    /// </summary>
    public void cheat_ChangeBeeCountStateToBefore()
    {
        // 5 mins in the future
        ev.timestampStart = System.DateTime.Now.AddMinutes(5).ToOADate();
        // 35 mins
        ev.timestampEnd = System.DateTime.Now.AddMinutes(35).ToOADate();

        // Checks the event again right away so the new window takes effect at once.
        gameManager.CheckForEvent();
    }

    public void cheat_ChangeBeeCountStateToDuring()
    {
        // 5 mins in the past
        ev.timestampStart = System.DateTime.Now.AddMinutes(-5).ToOADate();
        // 25 mins in future
        ev.timestampEnd = System.DateTime.Now.AddMinutes(25).ToOADate();

        gameManager.CheckForEvent();
    }

    /// <summary>
    /// Both ends lie in the past, so the 5-minute window has already closed.
    /// </summary>
    public void cheat_ChangeBeeCountStateToAfter()
    {
        // 10 mins in the past
        ev.timestampStart = System.DateTime.Now.AddMinutes(-10).ToOADate();
        // 5 mins in the past
        ev.timestampEnd = System.DateTime.Now.AddMinutes(-5).ToOADate();

        gameManager.CheckForEvent();
    }

    #endregion
}
