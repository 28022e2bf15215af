/*
 * Shows the pulsing icon instead of the inactive icon while the expedition at list index
 * ExpeditionNumber in the database is in progress. Start handles only the in-progress case, and
 * Update rechecks the flag every frame in both directions, so the icons follow later changes.
 */
using UnityEngine;

public class ExpeditionProgressIndicator : GUIManager
{
    public int ExpeditionNumber;
    public GameObject inactiveIcon, iconPulse;
    private Expedition currentExpedition;

    void Start()
    {
        currentExpedition = gameManager.db.expeditions[ExpeditionNumber];

        if (currentExpedition.inProgress)
        {
            inactiveIcon.SetActive(false);
            iconPulse.SetActive(true);
        }
    }

    void Update()
    {
        if (currentExpedition.inProgress)
        {
            inactiveIcon.SetActive(false);
            iconPulse.SetActive(true);
        }
        else
        {
            inactiveIcon.SetActive(true);
            iconPulse.SetActive(false);
        }
    }
}
