/*
 * Shows loading progress as a fill bar with a bee at its edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour {

    public Image loadingBar;
    public GameObject Bee;

    public void UpdateProgress (float progress) {
        loadingBar.fillAmount = progress;
        // The bee's x is bar width times progress minus 20: width 400 at 0.5 gives 180.
        Bee.GetComponent<RectTransform>().anchoredPosition = new Vector2(loadingBar.GetComponent<RectTransform>().rect.width * progress - 20, Bee.GetComponent<RectTransform>().anchoredPosition.y);
    }
}
