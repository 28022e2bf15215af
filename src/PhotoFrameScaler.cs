/*
 * Sets the frame width to (height + 200) divided by the screen's height-to-width ratio, keeping
 * the height. For example, a height of 1000 on a 1080x1920 screen gives about 675.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoFrameScaler : MonoBehaviour
{

    void Start()
    {

        float x = (float)Screen.width;
        float y = (float)Screen.height;
        float ratio = y / x;
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((gameObject.GetComponent<RectTransform>().sizeDelta.y + 200) / ratio, gameObject.GetComponent<RectTransform>().sizeDelta.y );

    }

}
