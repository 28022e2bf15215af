/*
 * Static helpers for loading a local image file into a UI Image sprite, measuring the screen
 * diagonal, scheduling fixed Android notifications, and converting a string-to-bool dictionary to
 * and from text. The image load runs as a coroutine on a MonoBehaviour the caller supplies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Utils : MonoBehaviour
{
    public static void AsyncSetTextureToImage(string path, Image spriteToSet, MonoBehaviour monoBehaviourObject, bool centerImage = false, bool nonreadable = true, Action<Texture2D, Sprite> callback = null)
    {
        // The coroutine belongs to monoBehaviourObject, so disabling or destroying that object
        // stops the load before the sprite is set.
        monoBehaviourObject.StartCoroutine(SetTextureToSprite(path, spriteToSet, centerImage, nonreadable, callback));
    }

    private static IEnumerator SetTextureToSprite(string path, Image spriteToSet, bool centerImage, bool nonreadable, Action<Texture2D, Sprite> callback)
    {
        // requires unity networking (or using UnityEngine.Networking;)
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("file://" + path, nonreadable))
        {
            // request image
            yield return uwr.SendWebRequest();

            // image received
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                // On a request error only the message is logged; the sprite is left unchanged and
                // the callback is not invoked.
                Debug.Log(uwr.error);
            }
            else
            {
                Texture2D texture = null;
                try
                {
                    // set texture
                    texture = DownloadHandlerTexture.GetContent(uwr);

                    //Center Image

                    int height = texture.width;
                    // height above holds the texture width and width holds its height. They are
                    // passed as the rect's width and height in that order, so without centerImage
                    // the rect covers the whole texture from (0, 0).
                    int width = texture.height;
                    float offset = 0;
                    // centerImage builds a centred square from the shorter edge. For example,
                    // 800x600 gives a 600x600 rect at x 100.
                    if (centerImage)
                    {
                        height = texture.width;
                        width = texture.width;
                        if (texture.width > texture.height)
                        {
                            height = texture.height;
                            width = texture.height;
                        }
                        // Integer division applies here. A 600x800 portrait image gives a 600
                        // square at x 0 and y offset (800-600)/2 = 100.
                        offset = (texture.height - width) / 2;
                    }

                    spriteToSet.sprite = Sprite.Create(texture, new Rect((texture.width - height) / 2, offset, height, width), new Vector2(0.5f, 0.5f));
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                    Debug.Log("Could not find texture");
                }
                // The callback also runs after a caught exception. In that case the texture is
                // null if loading itself failed, and the sprite is whatever the Image already had.
                if (callback != null)
                {
                    callback(texture, spriteToSet.sprite);
                }
            }
        }
    }

    /// <summary>
    /// Calculates device diagonal size on inches
    /// </summary>
    /// <returns>Device diagonal size in inches.</returns>
    public static float DeviceDiagonalSizeInInches()
    {
        // Dividing pixels by Screen.dpi gives inches. For example, 1080x1920 at 480 dpi is 2.25 by
        // 4, a diagonal of about 4.59. A dpi of 0 yields infinity.
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));

        return diagonalInches;
    }

    public static void RegisterEventNotifications() {
        // Each notification is scheduled with a delay equal to its fixed local moment minus now,
        // and only if that moment is still ahead; passed moments are skipped.
        if ((new System.DateTime(2019, 4, 6, 14, 0, 0) - System.DateTime.Now).TotalSeconds > 0)
        {
            Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(new System.DateTime(2019, 4, 6, 14, 0, 0) - System.DateTime.Now,
                "Nog 1 week tot bijentelling!",
                "Volgend weekend is het zover, dan gaan we samen bijen tellen. Heb jij je al opgegeven?",
                new Color(0, 0.6f, 1),
                Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Wrench);
        } 
        if ((new System.DateTime(2019, 4, 12, 10, 0, 0) - System.DateTime.Now).TotalSeconds > 0)
        {
            Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(new System.DateTime(2019, 4, 12, 10, 0, 0) - System.DateTime.Now,
                "Nog 1 dag tot bijentelling",
                "Ben je klaar voor de bijentelling dit weekend? Maak snel nog een oefenrondje!",
                new Color(0, 0.6f, 1),
                Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Wrench);
        }
        if ((new System.DateTime(2019, 4, 13, 10, 0, 0) - System.DateTime.Now).TotalSeconds > 0)
        {
            Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(new System.DateTime(2019, 4, 13, 10, 0, 0) - System.DateTime.Now,
                "Bijentelling is begonnen",
                "Het is zover, we gaan bijen tellen! Open de DORTENOR Insecten app en start met tellen!",
                new Color(0, 0.6f, 1),
                Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Wrench);
        }
        if ((new System.DateTime(2019, 4, 15, 11, 0, 0) - System.DateTime.Now).TotalSeconds > 0)
        {
            Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(new System.DateTime(2019, 4, 15, 11, 0, 0) - System.DateTime.Now,
                "Resultaat bijentelling",
                "Ha insectenliefhebber, Sanne hier! Dit weekend zijn er superveel bijen geteld door jullie! Holy moly, bedankt!",
                new Color(0, 0.6f, 1),
                Assets.SimpleAndroidNotifications.Enums.NotificationIcon.Wrench);
        }
    }

    public static string DictionaryToString(Dictionary<string, bool> dict)
    {
        // Produces key:value pairs, each followed by a comma. For example, keys a true and b false
        // give "a:True,b:False,". Keys containing ':' or ',' do not round-trip.
        string str = string.Empty;
        foreach (KeyValuePair<string, bool> kvpair in dict)
        {
            str += string.Format("{0}:{1},", kvpair.Key, kvpair.Value.ToString());
        }
        return str;
    }
    public static Dictionary<string, bool> StringToDictionary(string str)
    {
        Dictionary<string, bool> dict = new Dictionary<string, bool>();
        string[] parts = str.Split(',');
        // The loop stops before the last part, the empty piece after the trailing comma, so input
        // without that comma loses its final pair. An empty string yields an empty dictionary, and
        // a repeated key makes Add throw.
        for (int i = 0; i < parts.Length - 1; i++)
        {
            string s = parts[i];
            dict.Add(s.Split(':')[0], bool.Parse(s.Split(':')[1]));
        }
        return dict;
    }
}
