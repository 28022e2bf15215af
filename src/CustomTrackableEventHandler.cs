/*
 * Shows the target's first child insect when Vuforia finds the image target, hides it when
 * tracking is lost, and passes the insect to the scan scene manager for unlocking and activation.
 * The scanner panel is hidden while an insect shows and reappears only if the lost insect was the
 * active one.
 */
using UnityEngine;
using Vuforia;

public class CustomTrackableEventHandler : DefaultTrackableEventHandler
{
    private GameObject insectObject;
    private ScanSceneGUIManager guiManager;
    public ScanSceneManager scanSceneManager;

    private void Awake()
    {
        if (transform.childCount > 0)
        {
            // Only the first child counts as the insect; a target with no children leaves it null,
            // so both tracking callbacks then do nothing.
            insectObject = transform.GetChild(0).gameObject;
        }
        guiManager = GameObject.FindWithTag("SceneManager").GetComponent<ScanSceneGUIManager>();
    }

    protected override void OnTrackingFound()
    {
        if (insectObject != null)
        {
            insectObject.SetActive(true);
            guiManager.panelScanner.SetActive(false);
            if (insectObject.GetComponent<InsectController>() != null)
            {
                InsectController insectController = insectObject.GetComponent<InsectController>();
                // The ID is the part of the trackable name before the first underscore, parsed as
                // an integer and printed back, so leading zeros drop: "007_beetle" gives "7". A
                // non-numeric prefix makes int.Parse throw.
                string insectID = int.Parse(mTrackableBehaviour.TrackableName.Split('_')[0]).ToString();
                // Unlocking runs first because activation is told whether this scan newly unlocked
                // the insect.
                bool newlyUnlocked = scanSceneManager.UnlockInsect(insectID, insectController, mTrackableBehaviour.TrackableName);
                scanSceneManager.InsectActivate(insectController, newlyUnlocked);
            }
        }
    }

    protected override void OnTrackingLost()
    {
        if (insectObject != null)
        {
            insectObject.SetActive(false);
            if (insectObject.GetComponent<InsectController>() != null)
            {
                InsectController insectController = insectObject.GetComponent<InsectController>();
                if (guiManager.panelScanner != null && scanSceneManager.InsectIsActiveInsect(insectController))
                {
                    guiManager.panelScanner.SetActive(true);
                }
                scanSceneManager.InsectDeactivate(insectController);
            }
            else
            {
                Debug.LogWarning("No InsectController connected to InsectObject: " + this.gameObject.name);
            }
        }
    }
}
