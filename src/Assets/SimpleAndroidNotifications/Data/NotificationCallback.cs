/*
 * Plain data holder pairing a numeric Id with a Data string.
 */
namespace Assets.SimpleAndroidNotifications.Data
{
    public class NotificationCallback
    {
        public int Id;

        public string Data;
    }
}
