/*
 * Tracks the single insect currently shown in the AR scan scene and routes everything to it.
 * InsectActivate swaps the active insect, sends an analytics event and sets the GUI controls from
 * that insect's flags. InsectDeactivate clears it and turns the controls off. UI handlers and
 * animation callbacks forward to activeInsect, and UnlockInsect marks a card unlocked in the
 * GameManager database and saves it.
 */
using UnityEngine;

public class ScanSceneManager : MonoBehaviour {

    public ScanSceneGUIManager scanSceneGUIManager;

    public InsectController activeInsect;

    private SceneController _sceneController;

    protected GameManager gameManager;

    /// <summary>
    /// GameManager is looked up on the same GameObject as the SceneController; UnlockInsect depends
    /// on it being found here.
    /// </summary>
    private void Start()
    {
        _sceneController = FindObjectOfType<SceneController>();
        gameManager = _sceneController.GetComponent<GameManager>();
    }

    /// <summary>
    /// Scanning the insect that is already active returns before any analytics, sound or UI change,
    /// so repeated detections of one card do nothing. The unlocked flag only picks which event name
    /// is sent; the event label is the insect's parent object name.
    /// </summary>
    public void InsectActivate(InsectController insect, bool unlocked) {
        if(activeInsect != null && activeInsect != insect)
        {
            activeInsect.DeactivateInsect();
        }

        if(activeInsect == insect)
        {
            return;
        }

        if(unlocked)
        {
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "card_scanned_and_unlocked", insect.transform.parent.name);
        } else
        {
            Strobotnik.GUA.Analytics.gua.sendEventHit("augmented_reality", "card_scanned_already_unlocked", insect.transform.parent.name);
        }

        activeInsect = insect;
       
        insect.ActivateInsect();

        SoundManager.instance.PlaySound("InsectSpawn");

        UpdateUI();
    }

    public bool InsectIsActiveInsect(InsectController insect)
    {
        if(activeInsect != null && activeInsect == insect)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Acts only while some insect is active. The given insect is deactivated even if it is not the
    /// active one, but activeInsect and the controls are cleared only when it is.
    /// </summary>
    public void InsectDeactivate(InsectController insect)
    {
        if (activeInsect != null)
        {
	        insect.DeactivateInsect();
	        if (insect == activeInsect)
	        {
	            activeInsect = null;
                ResetUI();
	        }
	        else
	        {
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// Returns true only for a known, still-locked card. The card is marked unlocked, and its mask
    /// is also unlocked if the controller has maskFlag. The database is then saved and the counters
    /// refreshed before the unlock animation plays. An unknown id or an already unlocked card
    /// returns false and changes nothing.
    /// </summary>
    public bool UnlockInsect(string insectID, InsectController insectController, string fullID)
    {
        Insect insect;
        insect = gameManager.db.cards.Find(item => item.id == insectID);

        if (insect != null && insect.unlocked == false)
        {
            insect.unlocked = true;
            if(insectController.maskFlag)
            {
                gameManager.UnlockMask(insectController.maskID);
            }
            gameManager.SaveDatabase();
            gameManager.UpdateCounters();
            scanSceneGUIManager.showInsectUnlockAnimation(insect);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The parent object's name serves as the ID, the same label sent in InsectActivate's
    /// analytics; "none" when nothing is active.
    /// </summary>
    public string GetActiveInsectID()
    {
        if(activeInsect != null)
        {
            return activeInsect.transform.parent.name;
        }
        return "none";
    }

    private void ResetUI()
    {
        scanSceneGUIManager.sliderScaleConfigure(false, 0.1f, 1.0f, 3.0f);
        scanSceneGUIManager.buttonSpecialMoveConfigure(false);
        scanSceneGUIManager.buttonSlowMotionConfigure(false);
        scanSceneGUIManager.buttonJoystickConfigure(false);
        scanSceneGUIManager.buttonFaceMaskConfigure(false);
        scanSceneGUIManager.buttonResetConfigure(false);
    }

    private void UpdateUI()
    {
        // The joystick button appears if the insect can either fly or walk. Reset starts hidden
        // and is enabled only once a move begins in InsectMoveStarted.
        scanSceneGUIManager.sliderScaleConfigure(activeInsect.scaleFlag, activeInsect.scaleMinimum, activeInsect.scaleDefault, activeInsect.scaleMaximum);
        scanSceneGUIManager.buttonSpecialMoveConfigure(activeInsect.specialMoveAnimationFlag);
        scanSceneGUIManager.buttonSlowMotionConfigure(activeInsect.slowMotionFlag);
        scanSceneGUIManager.buttonJoystickConfigure(activeInsect.joystickFlyFlag || activeInsect.joystickWalkFlag);
        scanSceneGUIManager.buttonFaceMaskConfigure(activeInsect.maskFlag);
        scanSceneGUIManager.buttonResetConfigure(false);
    }

    /// <summary>
    /// Requires an active insect; this and the idle, special move and move callbacks below use
    /// activeInsect without a null check.
    /// </summary>
    public void InsectChangeScale(float value)
    {
        activeInsect.ChangeScale(value);
    }

    public void InsectTriggerSpecialMoveAnimation()
    {
        activeInsect.TriggerSpecialMoveAnimation();
        // The button stays disabled until the animation exits and InsectSpecialMoveFinished
        // re-enables it from the insect's flag.
        scanSceneGUIManager.buttonSpecialMoveConfigure(false);
    }

    public void InsectToggleSlowdown(bool forceStop = false)
    {
        if(activeInsect != null)
        {
            activeInsect.ToggleSlowMotion(forceStop);
        }
    }

    public void InsectReset()
    {
        if(activeInsect != null)
        {
            activeInsect.ResetInsectToDefaultValues();
        }
        scanSceneGUIManager.buttonResetConfigure(false);
    }

    public void InsectIdleStarted()
    {
        activeInsect.InsectSoundPlayIdle();
    }

    public void InsectIdleFinished()
    {
        activeInsect.InsectSoundStopIdle();
    }

    public void InsectSpecialMoveStarted()
    {
        activeInsect.InsectSoundPlaySpecialMove();
    }

    public void InsectSpecialMoveFinished()
    {
        scanSceneGUIManager.buttonSpecialMoveConfigure(activeInsect.specialMoveAnimationFlag);
        activeInsect.InsectSoundStopSpecialMove();
    }

    public void InsectMoveStarted()
    {
        activeInsect.InsectSoundPlayJoystickTakeOff();
        activeInsect.InsectSoundPlayJoystickMoving();
        scanSceneGUIManager.buttonResetConfigure(true);
    }

    public void InsectMoveFinished()
    {
        activeInsect.InsectSoundStopJoystickTakeOff();
        activeInsect.InsectSoundStopJoystickMoving();
    }
}
