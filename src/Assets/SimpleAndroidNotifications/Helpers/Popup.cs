/*
 * Shows or hides one message panel by toggling its CanvasGroup's alpha and raycast blocking,
 * without deactivating the object. Awake publishes the component through the static Instance, so
 * the last Popup to wake is the one other code reaches. With no args the pattern is shown as is.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleAndroidNotifications.Helpers
{
    public class Popup : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;

        public Text Message;

        public static Popup Instance;

        public void Awake()
        {
            Instance = this;
        }

        public void ShowMessage(string pattern, params object[] args)
        {
            if (args.Length > 0)
                pattern = string.Format(pattern, args);

            Message.text = pattern;

            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.alpha = 1;
        }

        public void Hide()
        {
            CanvasGroup.blocksRaycasts = false;
            CanvasGroup.alpha = 0;
        }
    }
}
