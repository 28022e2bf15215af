/*
 * Drives the onboarding screens: a start screen, a camera permission prompt and a denied screen
 * that loops a video. Pressing the start screen routes by whether a profile exists and whether
 * camera plus read and write storage permissions are all granted. Missing permissions open the
 * prompt, whose request callback either continues to the profile scene or shows the denied screen.
 * The denied screen can open the app's system settings. Freek music plays until the start screen
 * is pressed or the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using DeadMosquito.AndroidGoodies;
using Strobotnik.GUA.Analytics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class OnboardingGUIManager : GUIManager
{
    [SerializeField]
    GameObject panelCameraPermissionAlert;

    [SerializeField]
    GameObject panelCameraPermissionDeniedAlert;

    [SerializeField]
    GameObject panelStartScreen;

    [SerializeField]
    StreamVideo videoPlayer;

    [SerializeField]
    RawImage videoTextureDenied;

    [SerializeField]
    VideoClip videoDenied;

    [SerializeField]
    Text permissionText;

    [SerializeField]
    Text permissionDeniedText;

    void Start()
    {
        permissionText.text = "Om de insecten tot leven te brengen wil de app graag je camera en opslag gebruiken.";
        permissionDeniedText.text = "De Groenmarkt Insecten app wil graag je camera en opslag gebruiken. Je kunt dit aanpassen in de instellingen van je telefoon. \n\nMeer weten? Kijk dan op groenmarkt.example/insecten";

        panelStartScreen.SetActive(true);
        PlayMusicFreek();
    }

    void OnDestroy()
    {
        StopMusicFreek();
        // Checked for null because the serialized reference may be unset or already destroyed at
        // teardown.
        if (videoPlayer != null)
        { 
            videoPlayer.StopVideo();
        }
    }

    public void PanelStartScreenPressed()
    {
        // With a profile and all permissions, the app goes straight to the main scene, and without
        // permissions it opens the prompt. Without a profile, granted permissions lead to the
        // profile scene and missing ones open the prompt. Every path then stops the Freek music
        // and plays the continue sound.
        if (gameManager.CheckPlayerHasProfile())
        {
            if (CheckCameraPermission())
            {
                videoPlayer.StopVideo();
                GoToMainScene();
            }
            else
            {
                // In this branch the start video keeps playing behind the prompt, unlike the
                // no-profile branch, which stops it first.
                panelCameraPermissionAlert.SetActive(true);
                PlaySoundMainAmbience();
            }
        }
        else
        {
            if (!CheckCameraPermission())
            {
                videoPlayer.StopVideo();
                panelCameraPermissionAlert.SetActive(true);
                PlaySoundMainAmbience();
            }
            else
            {
                videoPlayer.StopVideo();
                GoToProfileScene();
            }

        }
        StopMusicFreek();
        PlaySoundContinue();
    }

    void showCameraPermissionsDenied()
    {
        panelCameraPermissionDeniedAlert.SetActive(true);
        // Swaps the shared player over to the denied clip and image and loops it until the object
        // is destroyed.
        videoPlayer.SetRawImage(videoTextureDenied);
        videoPlayer.SetVideoClip(videoDenied);
        videoPlayer.videoPlayer.isLooping = true;
        videoPlayer.PlayVideo();
    }

    IEnumerator ContinueToProfile()
    {
        // Waits until the camera permission has been asked. It then goes to the profile scene if
        // the permission was given, or shows the denied screen.
        yield return new WaitUntil(()=>{
            bool hasBeenAsked = true;
            return (!NativePermission.HasCameraPermissionBeenGiven() || NativePermission.HasCameraPermissionBeenGiven())
                    && NativePermission.HasCameraPermissionBeenAsked() == hasBeenAsked;
         });
        if (NativePermission.HasCameraPermissionBeenGiven())
        {
            GoToProfileScene();
        }
        else
        {
            panelCameraPermissionAlert.SetActive(false);
            showCameraPermissionsDenied();
        }
    }

    ///////////////////////////////////////////////////////
    /// ANDROID GOODIES
    ///////////////////////////////////////////////////////
    public void RequestCameraPermission()
    {
        PlaySoundContinue();
        // RECEIVE_BOOT_COMPLETED is requested as well, but only camera, write and read storage
        // need to be granted to continue.
        string[] validPermissions = { 
            AGPermissions.WRITE_EXTERNAL_STORAGE,
            AGPermissions.READ_EXTERNAL_STORAGE,
            AGPermissions.RECEIVE_BOOT_COMPLETED,
            AGPermissions.CAMERA
        };

        AGPermissions.RequestPermissions(
                validPermissions,
                results =>
                {
                    bool camGranted = false;
                    bool writeGranted = false;
                    bool readGranted = false;

                    // Each granted result sets its own flag. Results that were not granted, or
                    // that are for other permissions, leave the flags false.
                    foreach (var result in results)
                    {
                        if (result.Permission == AGPermissions.CAMERA && result.Status == AGPermissions.PermissionStatus.Granted)
                        {
                            camGranted = true;
                        }
                        else if (result.Permission == AGPermissions.WRITE_EXTERNAL_STORAGE && result.Status == AGPermissions.PermissionStatus.Granted)
                        {
                            writeGranted = true;
                        }
                        else if (result.Permission == AGPermissions.READ_EXTERNAL_STORAGE && result.Status == AGPermissions.PermissionStatus.Granted)
                        {
                            readGranted = true;
                        }
                    }

                    // All three must be granted to continue. Otherwise the prompt closes and the
                    // denied screen appears.
                    if (camGranted && writeGranted && readGranted)
                    {
                        GoToProfileScene();
                    }
                    else
                    {
                        panelCameraPermissionAlert.SetActive(false);
                        showCameraPermissionsDenied();
                    }
                });
    }

    public void GoToPermissionSettings()
    {
        // Opens the system app details page for this application's package id, where the user can
        // grant the permissions by hand.
        AGSettings.OpenApplicationDetailsSettings("example.groenmarkt.insecten");
    }

    bool CheckCameraPermission()
    {
        bool hasPermission = false;
        // True only when the camera, write storage and read storage permissions are all granted,
        // despite the method's name.
        hasPermission = AGPermissions.IsPermissionGranted(AGPermissions.CAMERA) && 
                        AGPermissions.IsPermissionGranted(AGPermissions.WRITE_EXTERNAL_STORAGE) &&
						AGPermissions.IsPermissionGranted(AGPermissions.READ_EXTERNAL_STORAGE);

        return hasPermission;
    }
}
