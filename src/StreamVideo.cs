/*
 * Plays the assigned VideoPlayer into a RawImage once the player is prepared, starting
 * automatically on Start. The image stays hidden until preparation finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class StreamVideo : MonoBehaviour
{
    public RawImage rawImage;
    public VideoPlayer videoPlayer;

    private void Start()
    {
        PlayVideo();
    }

    public void PlayVideo()
    {
        rawImage.enabled = false;
        rawImage.gameObject.SetActive(false);
        StartCoroutine(PlayVideoCoroutine());
    }

    public void StopVideo()
    {
        // Stopping the coroutines also keeps a prepare that is still in progress from starting
        // playback later.
        StopAllCoroutines();
        videoPlayer.Stop();
    }

    private IEnumerator PlayVideoCoroutine()
    {
        videoPlayer.Prepare();

        WaitForSeconds waitTime = new WaitForSeconds(0.5f);
        // Polls every half second, so playback can start up to 0.5 s after preparation completes.
        while (!videoPlayer.isPrepared)
        {
            yield return waitTime;
        }
        rawImage.texture = videoPlayer.texture;
        rawImage.gameObject.SetActive(true);
        rawImage.enabled = true;
        videoPlayer.Play();
    }

    // Used to retrieve Object with Unity Editor from non-public Class
    public void SetRawImage(RawImage rawImage)
    {
        this.rawImage = rawImage;
    }

    // Used to retrieve Object with Unity Editor from non-public Class
    public void SetVideoClip(UnityEngine.Video.VideoClip clip)
    {
        videoPlayer.clip = clip;
    }

}
