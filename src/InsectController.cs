/*
 * Drives one AR insect: its scale, animator triggers, slow motion, joystick movement, timed
 * voice-over clips and insect sounds played through the SoundManager singleton. Inspector flags
 * pick which features apply, and Start caches the child Animator only when an animation-related
 * flag is set. ActivateInsect resets the transform and scale and schedules voice-overs as delayed
 * coroutines. DeactivateInsect stops those coroutines and every voice-over and insect sound. When
 * secondVoiceOverAfterSpecialMove is set, the later voice-overs wait for the first special move
 * after activation, guarded by a per-activation flag, and sound pitch follows the animator speed
 * when slow motion is toggled.
 */
using System.Collections;
using UnityEngine;

public class InsectController : MonoBehaviour
{
    /// <summary>
    /// Stays null unless one of the four animation flags is set and a child Animator exists.
    /// </summary>
    private Animator insectAnimator;

    public bool scaleFlag;
    public float scaleMinimum = 0.1f;
    public float scaleDefault = 1f;
    public float scaleMaximum = 3f;

    public bool specialMoveAnimationFlag;
    public bool slowMotionFlag;
    public float slowMotionSpeedSlow = 0.2f;
    public bool joystickFlyFlag;
    public bool joystickWalkFlag;
    public float joystickSpeed = 0.2f;

    public bool maskFlag;
    public GameManager.Masks maskID;

    /// <summary>
    /// Paired with voiceOverTimings by index: clip i plays voiceOverTimings[i] seconds after it is
    /// scheduled. Only entries 0 and 1 are scheduled, and timing 1 also sets the flavour line's
    /// delay.
    /// </summary>
    public AudioClip[] voiceOverClips;
    public int[] voiceOverTimings;
    public bool secondVoiceOverAfterSpecialMove;
    /// <summary>
    /// Cleared on each activation, so the special-move path schedules the later voice-overs at most
    /// once per activation.
    /// </summary>
    private bool secondVoiceOverScheduled;
    /// <summary>
    /// Suffixes for flavour clip names, each prefixed with VO_Flavour_. One is picked at random
    /// when scheduling, and CancelVoiceOverAudio walks the whole list, so a suffix added here is
    /// also stopped.
    /// </summary>
    private string[] flavourClips = new string[] { "1" ,"2" ,"3" ,"4" ,"5" ,"6", "7", "9" ,"11" ,"12" ,
        "13" ,"14" ,"15" ,"16a" ,"16b" ,"16c" ,"17" ,"18" ,"19" ,"27" ,"28" ,"29" ,"30" };

    public Transform insectSoundTargetTransform;
    public Sound insectSoundIdle;
    public Sound insectSoundSpecialMove;
    public Sound insectSoundJoystickTakeOff;
    public Sound insectSoundJoystickMoving;

    void Start()
    {
        // Without any of these flags insectAnimator stays null, and the trigger and slow-motion
        // methods only log warnings.
        if (specialMoveAnimationFlag || slowMotionFlag || joystickFlyFlag || joystickWalkFlag)
        {
            Animator animator = GetComponentInChildren<Animator>();
            if (animator != null)
            {
                insectAnimator = animator;
            }
            else
            {
                Debug.LogWarning("Problem: No Animator found for insect!");
            }
        }
    }

    void FixedUpdate()
    {
        if (joystickFlyFlag || joystickWalkFlag)
        {
            JoystickUpdatePosition();
        }
    }

    public void ActivateInsect()
    {
        // Cleared before scheduling so that a new activation can again start the later voice-overs
        // on its first special move.
        secondVoiceOverScheduled = false;
        ResetInsectToDefaultValues();
        ScheduleVoiceOverAudio();
    }
    public void DeactivateInsect()
    {
        if (joystickFlyFlag || joystickWalkFlag)
        {
            transform.localPosition = new Vector3(0, 0, 0);
            transform.rotation = Quaternion.identity;
        }
        CancelVoiceOverAudio();
        InsectSoundStopAllSounds();
    }
    public void ResetInsectToDefaultValues()
    {
        if (scaleFlag)
        {
            ChangeScale(scaleDefault);
        }

        if (joystickFlyFlag || joystickWalkFlag)
        {
            transform.localPosition = new Vector3(0, 0, 0);
            transform.rotation = Quaternion.identity;
        }
    }

    public void ChangeScale(float value)
    {
        transform.localScale = new Vector3(value, value, value);
    }

    public void TriggerSpecialMoveAnimation()
    {
        string[] resetTriggers = new string[0];
        if (joystickWalkFlag)//need to reset walking triggers so special move animation is not just never ending walk animation
        {
            resetTriggers = new string[] { "StartWalking", "StopWalking" };
        }
        // The trigger fires only while layer 0's first clip is named "idle" or "Idle", so presses
        // during another animation are ignored.
        TriggerAnimationIfCurrentlyInClips("SpecialMoveTrigger", resetTriggers, new string[] { "idle", "Idle" });
        // For these insects the second voice over and the flavour line start when the special move
        // is first pressed after activation instead of on activation.
        if (secondVoiceOverAfterSpecialMove && !secondVoiceOverScheduled)
        {
            secondVoiceOverScheduled = true;
            ScheduleSecondVoiceOverAudio();
            ScheduleThirdVoiceOverAudio();
        }
    }

    public void ToggleSlowMotion(bool forceStop = false)
    {
        if (insectAnimator != null)
        {
            if (forceStop)
            {
                insectAnimator.speed = 1f;
            }
            else
            { 
                // Exact comparison with 1: any other speed counts as slowed and toggles back to
                // normal.
                if (insectAnimator.speed == 1f)
            {
                insectAnimator.speed = slowMotionSpeedSlow;
            }
            else
            {
                insectAnimator.speed = 1f;
            }
            }
            // Each insect sound that is playing gets the new animator speed as its pitch, so audio
            // slows together with the animation.
            InsectSoundUpdateAllPitchToInsectSpeed();
        }
        else
        {
            Debug.LogWarning("ToggleSlowMotion() - Problem: No insectAnimator set!");
        }
    }

    public void JoystickUpdatePosition()
    {
        // Horizontal input maps to X and Vertical to Z, with Y fixed at 0, so the insect moves
        // only in its own horizontal plane.
        Vector3 movement = new Vector3(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"), 0.0f, UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical"));
        if (movement != Vector3.zero)
        {
            // Distance scales with animator speed, so slow motion also slows movement: full stick,
            // joystickSpeed 0.2 and animator speed 0.2 give 0.04 units per second.
            transform.Translate(movement * joystickSpeed * insectAnimator.speed * Time.deltaTime);
            // The insect faces the opposite of the input direction, because LookRotation is given
            // the negated movement.
            transform.rotation = Quaternion.LookRotation(-movement);
            if (joystickWalkFlag)
            {
                // Walking starts only from the idle clip; resetting StopWalking and
                // SpecialMoveTrigger keeps triggers left over from earlier from firing once the
                // walk begins.
                TriggerAnimationIfCurrentlyInClips("StartWalking", new string[] { "StopWalking", "SpecialMoveTrigger" }, new string[] { "idle" });
            }
        }
        else if (joystickWalkFlag)
        {
            // With no input, StopWalking is set only while the walk clip plays, so it is not set
            // again each step while idle.
            TriggerAnimationIfCurrentlyInClips("StopWalking", new string[] { "StartWalking", "SpecialMoveTrigger" }, new string[] { "walk" });
        }
    }

    public void TriggerAnimationIfCurrentlyInClips(string triggerString, string[] resetTriggerStrings, string[] targetClipNames)
    {
        if (insectAnimator != null)
        {
            // Only the first clip reported for layer 0 is compared; others in a blend are ignored.
            AnimatorClipInfo[] currentAnimationClips = insectAnimator.GetCurrentAnimatorClipInfo(0);
            if (currentAnimationClips.Length > 0)
            {
                AnimationClip firstClip = currentAnimationClips[0].clip;
                bool inTargetClipName = false;
                for (int i = 0; i < targetClipNames.Length; i++)
                {
                    if (!inTargetClipName)
                    {
                        if (firstClip.name.Equals(targetClipNames[i]))
                        {
                            inTargetClipName = true;
                        }
                    }
                }
                // If no target name matches, no trigger is reset or set.
                if (inTargetClipName)
                {
                    for (int i = 0; i < resetTriggerStrings.Length; i++)
                    {
                        insectAnimator.ResetTrigger(resetTriggerStrings[i]);
                    }
                    insectAnimator.SetTrigger(triggerString);
                }
                else
                {
                }
            }
            else
            {
                Debug.LogWarning("TriggerAnimationIfCurrentlyInClips() - Problem: GetCurrentAnimatorClipInfo returned no animation clips!");
            }
        }
        else
        {
            Debug.LogWarning("TriggerAnimationIfCurrentlyInClips() - Problem: No insectAnimator set!");
        }
    }

    private void ScheduleVoiceOverAudio()
    {
        ScheduleFirstVoiceOverAudio();
        // When the later voice-overs wait for the special move, only the first is scheduled on
        // activation.
        if (!secondVoiceOverAfterSpecialMove)
        {
            ScheduleSecondVoiceOverAudio();
            ScheduleThirdVoiceOverAudio();
        }
    }

    private void ScheduleFirstVoiceOverAudio()
    {
        if (voiceOverClips.Length >= 1 && voiceOverTimings.Length >= 1)
        {
            StartCoroutine(PlayVoiceOverAudio(voiceOverClips[0].name, voiceOverTimings[0]));
        }
        else
        {
            Debug.LogWarning("ScheduleFirstVoiceOverAudio() - Problem: No clip or timing for first voice over audio!");
        }
    }

    private void ScheduleSecondVoiceOverAudio()
    {
        if (voiceOverClips.Length >= 2 && voiceOverTimings.Length >= 2)
        {
            StartCoroutine(PlayVoiceOverAudio(voiceOverClips[1].name, voiceOverTimings[1]));
        }
        else
        {
            Debug.LogWarning("ScheduleSecondVoiceOverAudio() - Problem: No clip or timing for second voice over audio!");
        }
    }

    private void ScheduleThirdVoiceOverAudio()
    {
        // The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
        // Length - 1.
        int index = UnityEngine.Random.Range(0, flavourClips.Length);
        string flavourClip = "VO_Flavour_" + flavourClips[index];
        if (voiceOverTimings.Length >= 2)
        {
            // The flavour line starts 40 seconds after the second voice-over's delay: with timing
            // 1 set to 10, it plays at 50 seconds. Both delays count from the scheduling call,
            // which is activation or the first special move.
            StartCoroutine(PlayVoiceOverAudio(flavourClip, voiceOverTimings[1] + 40));
        }
        else
        {
            Debug.LogWarning("ScheduleThirdVoiceOverAudio() - Problem: No clip or timing for second voice over audio, so can't schedule third!");
        }
    }

    private IEnumerator PlayVoiceOverAudio(string clipName, int startTime)
    {
        // The delay counts in whole seconds; the clip is then played by name, so the name must
        // match a sound known to SoundManager.
        yield return new WaitForSeconds(startTime);
        SoundManager.instance.PlaySound(clipName);
    }

    /// <summary>
    /// Stops the clips already playing and the ones still waiting for their start time.
    /// </summary>
    private void CancelVoiceOverAudio()
    {
        // Stopping coroutines first drops delayed plays still waiting; the loops then stop clips
        // already playing. Any other coroutine running on this component stops too.
        StopAllCoroutines();
        for (int i = 0; i < voiceOverClips.Length; i++)
        {
            if (SoundManager.instance.IsSoundPlaying(voiceOverClips[i].name))
            {
                SoundManager.instance.StopSound(voiceOverClips[i].name);
            }
            else
            {
            }
        }
        // Every flavour name is checked because the randomly chosen one is not stored.
        for (int i = 0; i < flavourClips.Length; i++)
        {
            string flavourClip = "VO_Flavour_" + flavourClips[i];
            if (SoundManager.instance.IsSoundPlaying(flavourClip))
            {
                SoundManager.instance.StopSound(flavourClip);
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// Insect Sounds
    /// </summary>
    private void InsectSoundStopAllSounds()
    {
        InsectSoundStopIdle();
        InsectSoundStopSpecialMove();
        InsectSoundStopJoystickTakeOff();
        InsectSoundStopJoystickMoving();
    }

    private void InsectSoundStopSound(Sound soundToStop)
    {
        // A null Sound is skipped, so an insect can leave any of its four sounds unassigned.
        if (soundToStop != null)
        {
            if (SoundManager.instance.IsSoundPlaying(soundToStop.eventName))
            {
                SoundManager.instance.StopSound(soundToStop.eventName);
            }
            else
            {
            }
        }
        else
        {
        }
    }

    private void InsectSoundPlaySoundOnInsect(Sound soundToPlay)
    {
        if (soundToPlay != null)
        {
            // Without a target transform the sound is not played at all.
            if (insectSoundTargetTransform != null)
            {
                Debug.Log("InsectSoundPlaySoundOnInsect() - " + soundToPlay.eventName);
                SoundManager.instance.PlaySound(soundToPlay.eventName, insectSoundTargetTransform);
                // Pitch is set right after starting, so a sound started during slow motion already
                // matches the current animator speed.
                InsectSoundUpdatePitch(soundToPlay);
            }
            else
            {
            }
        }
        else
        {
        }
    }

    public void InsectSoundPlayIdle()
    {
        InsectSoundPlaySoundOnInsect(insectSoundIdle);
    }
    public void InsectSoundStopIdle()
    {
        InsectSoundStopSound(insectSoundIdle);
    }
    public void InsectSoundPlaySpecialMove()
    {
        InsectSoundPlaySoundOnInsect(insectSoundSpecialMove);
    }
    public void InsectSoundStopSpecialMove()
    {
        InsectSoundStopSound(insectSoundSpecialMove);
    }
    public void InsectSoundPlayJoystickTakeOff()
    {
        InsectSoundPlaySoundOnInsect(insectSoundJoystickTakeOff);
    }
    public void InsectSoundStopJoystickTakeOff()
    {
        InsectSoundStopSound(insectSoundJoystickTakeOff);
    }

    public void InsectSoundPlayJoystickMoving()
    {
        InsectSoundPlaySoundOnInsect(insectSoundJoystickMoving);
    }
    public void InsectSoundStopJoystickMoving()
    {
        InsectSoundStopSound(insectSoundJoystickMoving);
    }

    private void InsectSoundUpdatePitch(Sound soundToPitch)
    {
        if (soundToPitch != null)
        {
            if (SoundManager.instance.IsSoundPlaying(soundToPitch.eventName))
            {
                if (insectAnimator != null)
                {
                    SoundManager.instance.ARChangePitch(soundToPitch.eventName, insectAnimator.speed);
                }
                else
                {
                }
            }
            else
            {
            }
        }
        else
        {
        }
    }

    private void InsectSoundUpdateAllPitchToInsectSpeed()
    {
        InsectSoundUpdatePitch(insectSoundIdle);
        InsectSoundUpdatePitch(insectSoundSpecialMove);
        InsectSoundUpdatePitch(insectSoundJoystickTakeOff);
        InsectSoundUpdatePitch(insectSoundJoystickMoving);
    }
}
