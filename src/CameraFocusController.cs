/*
 * Sets the device camera to continuous autofocus when Vuforia starts and again whenever the app
 * resumes from a pause. Start registers both callbacks on the Vuforia controller, and OnDestroy
 * removes them.
 */
using UnityEngine;
using Vuforia;

public class CameraFocusController : MonoBehaviour
{

    void Start()
    {
        var vuforia = VuforiaARController.Instance;
        vuforia.RegisterVuforiaStartedCallback(OnVuforiaStarted);
        vuforia.RegisterOnPauseCallback(OnPaused);

    }

    void OnDestroy()
    {
        // Unregisters the same callbacks so that a destroyed controller no longer receives them.
        var vuforia = VuforiaARController.Instance;
        vuforia.UnregisterVuforiaStartedCallback(OnVuforiaStarted);
        vuforia.UnregisterOnPauseCallback(OnPaused);
    }

    void OnVuforiaStarted()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    // Called when app is paused/resumed        
    void OnPaused(bool paused)
    {
        // The pause callback also fires on resume with paused false, and only that case sets the
        // focus mode again.
        if (!paused) // resumed
        {
            // Set again autofocus mode when app is resumed
            CameraDevice.Instance.SetFocusMode(
                CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }
}
