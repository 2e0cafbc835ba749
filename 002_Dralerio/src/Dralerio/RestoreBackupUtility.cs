/*
 * Offers to restore a server-side backup of the save until the player decides, and otherwise
 * uploads the current save. Start reads a PlayerPrefs flag: while it is not "true", CheckForBackup
 * asks the server for a backup, and a reply other than "null" goes to ValidateBackup, which shows
 * the RESTORE_BACKUP panel, dims the tutorial background and counts down before rejecting is
 * allowed. OnAccept writes the backup as the local save and relaunches the Android app. OnReject
 * opens a confirmation panel whose yes path uploads, marks the check done and restores the
 * background.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using DG.Tweening;
using DoozyUI;
using Entitas;
using Dralerio.Tutorial;
using Dralerio.Ui.Views;
using Dralerio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio
{
    public class RestoreBackupUtility : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key that holds "true" once the backup question is settled; any other value,
        /// including the "null" default read in Start, makes Start ask the server again.
        /// </summary>
        private const string HAS_CHECKED_KEY = "RestoreBackupUtility.hasChecked"; 
        private const string RESTORE_BACKUP = "RestoreBackup";
        private const string RESTORE_BACKUP_DOUBLE_CHECK = "RestoreBackup_DoubleCheck";

        /// <summary>
        /// When set before Start runs, the flag is deleted, so the server check happens on every
        /// launch.
        /// </summary>
        public static bool NoSaveFound = false;
        /// <summary>
        /// Save string sent as the "save" field by SendBackup; ValidateBackup replaces it with the
        /// server backup once that parses, and OnAccept loads from it.
        /// </summary>
        public static string PlayerData = null;
        
        public Button rejectButton;
        public RTLTMPro.RTLTextMeshPro rejectText;
        
        /// <summary>
        /// tutorialBg, originalAlpha and view are set only in ValidateBackup, so OnDoubleCheckYes
        /// depends on a backup having been validated first.
        /// </summary>
        private Image tutorialBg;
        private float originalAlpha;
        private TutorialView view;

        public void Start()
        {
            // for testing purposes stimulate no save found
            if (NoSaveFound)
            {
                PlayerPrefs.DeleteKey(HAS_CHECKED_KEY);
                PlayerPrefs.Save();
            }
            
            var hasChecked = PlayerPrefs.GetString(HAS_CHECKED_KEY, "null");
            Debug.Log($"[RestoreBackupUtility] hasChecked: {hasChecked}");
            
            // The flag is written only after a "null" reply or a decision in the panels, so an
            // empty reply, or quitting before deciding, leads to another check on the next launch.
            if (hasChecked != "true")
            {
                CheckForBackup();
            }
            else
            {
                SendBackup();
            }
        }

        /// <summary>
        /// Posts the device id, the app version and PlayerData as a form to SendBackup.php; both
        /// callbacks are empty, so whatever the upload returns is ignored here.
        /// </summary>
        private void SendBackup()
        {
            var dict = new Dictionary<string, string>();
            dict.Add("device_id", Pools.sharedInstance.data.playerEntity.player.deviceID);
            dict.Add("password", "BACKUP_SERVER_PASSWORD");
            dict.Add("v", Application.version);
            dict.Add("save", PlayerData);
            var content = new FormUrlEncodedContent(dict);
            
            // Test builds (Kernel.Instance.isTestVersion) get an extra test/ folder in the path,
            // e.g. .../test/backup_server/SendBackup.php.
            string path = "babapaz/" + (Kernel.Instance.isTestVersion ? "test/" : String.Empty) +
                          "backup_server/SendBackup.php";
            HttpClientUtility.PostToSavesBackup(path, 
                content, 
                "[RestoreBackupUtility] SendBackup",
                res => { },
                () => { }
                );
        }

        /// <summary>
        /// Sends the same form as SendBackup minus the save; the reply is either empty, the literal
        /// text "null", or backup data that may carry stray characters before its opening brace.
        /// </summary>
        private void CheckForBackup()
        {
            var dict = new Dictionary<string, string>();
            dict.Add("device_id", Pools.sharedInstance.data.playerEntity.player.deviceID);
            dict.Add("password", "BACKUP_SERVER_PASSWORD");
            dict.Add("v", Application.version);
            var content = new FormUrlEncodedContent(dict);
            
            string path = "babapaz/" + (Kernel.Instance.isTestVersion ? "test/" : String.Empty) +
                          "backup_server/CheckForBackup.php";
            HttpClientUtility.PostToSavesBackup(path, 
                content, 
                "[RestoreBackupUtility] CheckForBackup",
                res =>
                {
                    // An empty reply leaves the flag unset, so the check repeats on the next
                    // launch.
                    if (string.IsNullOrEmpty(res))
                    {
                        Debug.LogWarning("[RestoreBackupUtility] CheckForBackup received empty response from server");
                        return;
                    }
                    
                    // no backup found
                    if (res == "null")
                    {
                        Debug.Log("[RestoreBackupUtility] CheckForBackup : no backup found");
                        // With nothing to restore, the current save is uploaded right away and the
                        // check is marked done.
                        SendBackup();
                        PlayerPrefs.SetString(HAS_CHECKED_KEY, "true");
                        PlayerPrefs.Save();
                        return;
                    }

                    // responses sometimes generates many invalid signs that must be earsed first
                    var indexOfStart = res.IndexOf('{');
                    // IndexOf gives -1 when there is no brace and 0 when the text already starts
                    // with one, and both leave res as is; for "xx{...}" it gives 2 and the two
                    // leading characters are cut.
                    if (indexOfStart > 0)
                        res = res.Substring(indexOfStart);
                    
                    ValidateBackup(res);
                }, 
                () => { }
            );
        }

        /// <summary>
        /// Parses into a throwaway Player only to test the data; on success it keeps the string,
        /// shows the restore panel and dims the tutorial background.
        /// </summary>
        private void ValidateBackup(string data)
        {
            try
            {
                if (DataSerialization.LoadPlayerData(new Component.PlayerData.Player(), data))
                {
                    PlayerData = data;
                    UIManager.ShowUiElement(RESTORE_BACKUP);
                    // The view on screen depends on Kernel.Instance.applyNewTutorial, so the
                    // chosen view is kept for restoring its alpha later.
                    view = Kernel.Instance.applyNewTutorial
                        ? TutorialManager.Instance.View_1
                        : TutorialManager.Instance.View;
                    
                    tutorialBg = view.Background.Image;
                    originalAlpha = view.Background.ImageAlphaChannel;
                    view.Background.ImageAlphaChannel = 0.15686275f;
                    // Reject stays disabled for the four-second countdown of EnableRejectButton.
                    StartCoroutine(EnableRejectButton());
                }
                else
                {
                    Debug.LogWarning("[RestoreBackupUtility] backup is not valid");
                }
            }
            catch
            {
                // An exception while parsing is treated like a false result: a warning only, with
                // the flag left unset.
                Debug.LogWarning("[RestoreBackupUtility] backup is not valid");
            }
        }

        /// <summary>
        /// Reparses PlayerData into a fresh Player and saves it as the local save before marking
        /// the check done, so the relaunched app starts from the backup and does not ask again.
        /// </summary>
        public void OnAccept()
        {
            var player = new Component.PlayerData.Player();
            DataSerialization.LoadPlayerData(player, PlayerData);
            DataSerialization.SavePlayerData(player);
            PlayerPrefs.SetString(HAS_CHECKED_KEY, "true");
            PlayerPrefs.Save();
            
            // Android-only relaunch: builds the launch intent for this package, wraps it in a
            // PendingIntent, has the AlarmManager fire it one second after the current time, then
            // finishes the activity and kills the process so the game restarts with the saved
            // data.
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject pacManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject intent = pacManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", Application.identifier);
                intent.Call<AndroidJavaObject>("setFlags", 0x20000000);
                AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
                // Create pending intent object
                AndroidJavaObject pendingIntent = pendingIntentClass.CallStatic<AndroidJavaObject>("getActivity", currentActivity, 0, intent,
                    134217728);
                // Get the AlarmManager service
                AndroidJavaObject alarmManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "alarm");
                AndroidJavaClass jc = new AndroidJavaClass("java.lang.System");
                long now = jc.CallStatic<long>("currentTimeMillis");
                alarmManager.Call("set", 1, now + 1000, pendingIntent); //set alarm to restart app
                Debug.LogError("alarm_manager set time "+ (now+1000));
                currentActivity.Call("finish"); //kill the app                
                AndroidJavaClass process = new AndroidJavaClass ("android.os.Process");
                int pid = process.CallStatic<int> ("myPid");	//get the current process id
                process.CallStatic ("killProcess", pid);        //kill current process
            }
        }

        /// <summary>
        /// Hides the restore panel behind a confirmation panel; nothing is saved or marked until
        /// OnDoubleCheckYes.
        /// </summary>
        public void OnReject()
        {
            UIManager.ShowUiElement(RESTORE_BACKUP_DOUBLE_CHECK);
            UIManager.HideUiElement(RESTORE_BACKUP);
        }

        /// <summary>
        /// Final rejection: uploads through SendBackup, marks the check done, and restores the
        /// saved alpha on both the view's ImageAlphaChannel and the Image colour.
        /// </summary>
        public void OnDoubleCheckYes()
        {
            SendBackup();
            PlayerPrefs.SetString(HAS_CHECKED_KEY, "true");
            PlayerPrefs.Save();
            
            UIManager.HideUiElement(RESTORE_BACKUP_DOUBLE_CHECK);
            view.Background.ImageAlphaChannel = originalAlpha;
            var color = tutorialBg.color;
            color.a = originalAlpha;
            tutorialBg.color = color;
        }

        /// <summary>
        /// Returns from the confirmation to the restore panel; the countdown is not rerun, since
        /// Reject could only be pressed after it finished.
        /// </summary>
        public void OnDoubleCheckNo()
        {
            UIManager.ShowUiElement(RESTORE_BACKUP);
            UIManager.HideUiElement(RESTORE_BACKUP_DOUBLE_CHECK);
        }

        /// <summary>
        /// Disables Reject and shows a countdown from 4 to 1 beside the stored label, one second
        /// per step, then restores the plain label and enables the button after about four seconds.
        /// </summary>
        private IEnumerator EnableRejectButton()
        {
            rejectButton.interactable = false;
            
            var originaltext = "نه همین خوبه";
            rejectText.text = originaltext + " (4)";
            yield return new WaitForSeconds(1);
            rejectText.text = originaltext + " (3)";
            yield return new WaitForSeconds(1);
            rejectText.text = originaltext + " (2)";
            yield return new WaitForSeconds(1);
            rejectText.text = originaltext + " (1)";
            yield return new WaitForSeconds(1);
            rejectText.text = originaltext;
            
            rejectButton.interactable = true;
        }
    }
}
