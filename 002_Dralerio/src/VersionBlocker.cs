/*
 * Compares the running app version with a latest version and an obsolete cut-off and, if needed,
 * shows a popup asking the player to update. The popup then opens the store page or closes or
 * hides itself, depending on the player's choice. Init first checks values cached in PlayerPrefs
 * from an earlier run, then requests fresh ones from the remote config and checks again one second
 * later. ReceivedVersion stores fresh values in the fields and the cache, and _shown keeps the
 * popup from being shown twice.
 */
using System.Collections;
using DoozyUI;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class VersionBlocker : MonoBehaviour
{
    public UIElement Element;
    public Image IconImage;
    public RTLTextMeshPro DescriptionText;

    const string PackageName = "com.tallavo.dralerio";

    private int _head;
    private string _headMessage;
    private int _obsolete;
    private string _obsoleteMessage;

    private const string HeadKey = "VersionBlocker.Cache.Head";
    private const string HeadMessageKey = "VersionBlocker.Cache.HeadMessage";
    private const string ObsoleteKey = "VersionBlocker.Cache.Obsolete";
    private const string ObsoleteMessageKey = "VersionBlocker.Cache.ObsoleteMessage";

    bool _shown = false;

    /// <summary>
    /// The obsolete check includes the cut-off itself, while the old check excludes the latest
    /// version: with version 20513, an obsolete value of 20513 blocks, and a latest value of 20600
    /// only suggests an update.
    /// </summary>
    private bool IsObsolete => version <= _obsolete;
    private bool IsOld => version < _head;

    /// <summary>
    /// Stays at 999999 if parsing fails, so neither check is true unless the obsolete value is at
    /// least that large or the latest value is larger.
    /// </summary>
    int version = 999999;
    private void Start()
    {
        StartCoroutine(Init());
    }
    private IEnumerator Init()
    {
        string versionString = Application.version;

        try
        {
            // Encodes major.minor.patch as major*10000 + minor*100 + patch; "2.5.13" gives 20513.
            // Only the first two characters of the patch are kept; "2.5.3" gives 20503, and a
            // version with no patch, "2.5", gives 20500.
            var splt = versionString.Split('.');
            float bigVer = int.Parse(splt[0]);
            float smallVer = int.Parse(splt[1]);
            float subVer = splt.Length > 2 ? int.Parse(splt[2].Substring(0, Mathf.Min(2, splt[2].Length))) : 0;

            version = (int)((bigVer * 10000) + (smallVer * 100) + subVer);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[VersionBlocker] couldn't parse version from application version");
            Debug.LogException(e);
        }

        yield return new WaitForSeconds(0.5f);
        // Cached values come from the last successful response; on a first run both default to 0,
        // so neither check is true.
        LoadVersion();
        if (IsObsolete || IsOld)
            ShowPopup();
        // Starts the request without waiting for it; the second check one second later sees new
        // values only if ReceivedVersion has run by then.
        GetVersion();
        yield return new WaitForSeconds(1f);
        if (IsObsolete || IsOld)
            ShowPopup();
    }

    private void SaveVersion()
    {
        PlayerPrefs.SetInt(HeadKey, _head);
        PlayerPrefs.SetString(HeadMessageKey, _headMessage);
        PlayerPrefs.SetInt(ObsoleteKey, _obsolete);
        PlayerPrefs.SetString(ObsoleteMessageKey, _obsoleteMessage);
        PlayerPrefs.Save();
    }

    private void LoadVersion()
    {
        _head = PlayerPrefs.GetInt(HeadKey, 0);
        _headMessage = PlayerPrefs.GetString(HeadMessageKey, "با بروز رسانی به نسخه جدید 25 الماس رایگان دریافت کن!");
        _obsolete = PlayerPrefs.GetInt(ObsoleteKey, 0);
        _obsoleteMessage = PlayerPrefs.GetString(ObsoleteMessageKey, "براي ادامه بازي نياز به بروز رساني داريد.");
    }

    private async void GetVersion()
    {
        await System.Threading.Tasks.Task.Delay(500);
        var player = Entitas.Pools.sharedInstance.data.playerEntity.player;
        var config = new System.Collections.Generic.Dictionary<string, string>
        {
            {"u", player.deviceID},
            {"p", "REMOTE_CONFIG_PASSWORD"},
            {"s", player.abTestSegment.ToString()},
            {"v", Application.version},
        };
        var content = new System.Net.Http.FormUrlEncodedContent(config);
        var url = @"babapaz/" + (Dralerio.Kernel.Instance.isTestVersion ? "test/" : string.Empty) + "remote_config/GetFile_v2.php?file=GameVersion.json";

        Dralerio.HttpClientUtility.PostToRemoteConfig(url, content, "[VersionBlocker] GetVersion", ReceivedVersion, () => { });
    }

    private void ShowPopup()
    {
        // Both checks in Init may call this, so the flag stops the popup from being set up a
        // second time.
        if (_shown) return;
        if (IsObsolete)
            UIManager.DisableBackButton();
        UIManager.ShowUiElement(Element.elementName);
        DescriptionText.text = IsObsolete ? _obsoleteMessage : _headMessage;
        IconImage.sprite = IsObsolete ? PrefabRepository.Instance.UpdateIcon : PrefabRepository.Instance.GemIcon;
        _shown = true;
    }

    public void OnAccept()
    {
        Application.OpenURL($"https://cafebazaar.ir/app/{PackageName}");
    }

    public void OnReject()
    {
        // Rejecting only dismisses the popup for an old version; for an obsolete one it quits the
        // application.
        if (IsObsolete)
        {
            UIManager.ApplicationQuit();
        }
        else
        {
            UIManager.HideUiElement(Element.elementName);
        }
    }

    private void ReceivedVersion(string res)
    {
        // An empty response keeps the values already loaded from the cache.
        if (string.IsNullOrEmpty(res))
        {
            Debug.LogWarning("[VersionBlocker] WebRequest returned empty result");
            return;
        }

        try
        {
            var result = new JSONObject(res);
            _head = (int)result["AppVersion"].i;
            _headMessage = result["AppVersionMessage"].str;
            _obsolete = (int)result["ObsoleteVersion"].i;
            _obsoleteMessage = result["ObsoleteVersionMessage"].str;
            Debug.LogFormat("[VersionBlocker] Head : {0} | Obsolete : {1}", _head, _obsolete);
            // Saved only after all four values are read; if a read throws, fields assigned before
            // it keep their new values in memory, but the cache is not updated.
            SaveVersion();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }
}
