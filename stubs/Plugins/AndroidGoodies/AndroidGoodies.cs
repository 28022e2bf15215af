// Stand-in for Android Goodies' permissions and settings: requests are answered as the host set; answers are kept in a file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace DeadMosquito.AndroidGoodies {
    public static class AGPermissions {
        public const string CAMERA = "android.permission.CAMERA";
        public const string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
        public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
        public const string RECEIVE_BOOT_COMPLETED = "android.permission.RECEIVE_BOOT_COMPLETED";

        public enum PermissionStatus { Granted, Denied }

        public class PermissionRequestResult {
            public string Permission;
            public PermissionStatus Status;
        }

        // Host: how the person answers the next requests.
        public static bool GrantRequests = true;

        static Dictionary<string, bool> answers;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "permissions.txt"); } }
        static AGPermissions() { Engine.OnReset += () => { answers = null; GrantRequests = true; }; }

        // Every permission asked so far, with whether it was granted.
        internal static Dictionary<string, bool> Answers {
            get {
                if (answers == null)
                    answers = File.Exists(File_) ? File.ReadAllLines(File_).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => p[1] == "granted") : new Dictionary<string, bool>();
                return answers;
            }
        }

        public static bool IsPermissionGranted(string permission) {
            bool g;
            return Answers.TryGetValue(permission, out g) && g;
        }

        public static void RequestPermissions(string[] permissions, Action<PermissionRequestResult[]> onResult) {
            var results = permissions.Select(p => new PermissionRequestResult {
                Permission = p, Status = IsPermissionGranted(p) || GrantRequests ? PermissionStatus.Granted : PermissionStatus.Denied }).ToArray();
            foreach (var r in results) {
                Answers[r.Permission] = r.Status == PermissionStatus.Granted;
                Debug.Log("Permission " + r.Permission + ": " + r.Status);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(File_, Answers.Select(a => a.Key + (a.Value ? " granted" : " denied")));
            // onResult runs before RequestPermissions returns; with the real plug-in it arrives
            // later, once the user has answered the system permission dialog.
            onResult(results);
        }
    }

    public static class AGSettings {
        /// <summary>
        /// Only logs the package name: no settings screen opens, so the app is never sent to the
        /// background as it would be on a device.
        /// </summary>
        public static void OpenApplicationDetailsSettings(string package) { Debug.Log("Settings: opened the app details of " + package); }
    }
}
