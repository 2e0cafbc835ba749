/*
 * Keeps Tapsell ads ready per zone and shows them. Start initializes the SDK, routes its reward
 * results into a UnityEvent and schedules AdRequestService, which requests an ad for every listed
 * zone while online. RequestAd keeps one state record per zone whose Pending flag stops
 * overlapping requests, and its callbacks record the outcome and store ready ads. PlayAd shows
 * only a Ready ad and resets the zone so the next pass requests a new one.
 */
using System;
using System.Collections.Generic;
using TapsellSDK;
using UnityEngine;
using UnityEngine.Events;

namespace Dralerio
{
[Serializable]
public class TapsellResultEvent : UnityEvent<TapsellAdFinishedResult> { }

/// <summary>
/// Pending stays true from a request until one of its callbacks runs, and Id is set only with a
/// Ready result.
/// </summary>
public class TapsellAdData
{
    public string ZoneId;
    public AdRequestResult RequestResult;
    public bool Pending;
    public string Id;

    /// <summary>
    /// None means never requested or just played; the rest record which request callback ran last.
    /// </summary>
    public enum AdRequestResult
    {
        None,
        Error,
        NoNetwork,
        NoAd,
        Expiring,
        Ready
    }
}

public class TapsellController : MonoBehaviour
{
    public static TapsellController Instance;

    /// <summary>
    /// The last ad to arrive for each zone, so PlayAd shows the ad of the zone it is given.
    /// </summary>
    private Dictionary<string, TapsellAd> storedAd = new Dictionary<string, TapsellAd>();

    /// <summary>
    /// An empty or null list turns automatic requests off.
    /// </summary>
    [Space]
    public string[] AlwaysCacheZones;
    /// <summary>
    /// Values below 100 are passed to Tapsell as a bandwidth cap in Start; 100 sets no cap.
    /// </summary>
    [Range(0, 100)]
    public int BandwidthUsagePercent = 100;

    /// <summary>
    /// Carries every SDK reward result to listeners added via RegisterVideoResultListener.
    /// </summary>
    private TapsellResultEvent _videoResult;
    private Dictionary<string, TapsellAdData> _zoneAdData;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Tapsell.initialize("YOUR_TAPSELL_APP_KEY");
        Tapsell.setDebugMode(Kernel.Instance.developerMode);

        if (BandwidthUsagePercent < 100)
        {
            Tapsell.setMaxAllowedBandwidthUsagePercentage(BandwidthUsagePercent);
        }

        Tapsell.setRewardListener(OnFinishedAction);

        if (_videoResult == null)
        {
            _videoResult = new TapsellResultEvent();
        }

        _zoneAdData = new Dictionary<string, TapsellAdData>();

        // First pass after one second, then every five; the method is looked up by name, so
        // renaming it stops the polling.
        InvokeRepeating("AdRequestService", 1, 5);
    }

    private void OnFinishedAction(TapsellAdFinishedResult tapsellAdFinishedResult)
    {
        _videoResult.Invoke(tapsellAdFinishedResult);
    }

    private void RequestAd(string zone, bool cached)
    {
        if (!_zoneAdData.ContainsKey(zone)) _zoneAdData.Add(zone, new TapsellAdData() { ZoneId = zone });

        var data = _zoneAdData[zone];
        if (data.Pending) return;
        data.Pending = true;

        // Every callback clears Pending so a later pass can retry; only the first stores the ad
        // PlayAd will show.
        Tapsell.requestAd(zone, cached, (result) =>
        {
            var zoneData = _zoneAdData[zone];
            zoneData.Pending = false;
            zoneData.Id = result.adId;
            zoneData.RequestResult = TapsellAdData.AdRequestResult.Ready;
            storedAd[zone] = result;
        },
        (zoneId) =>
        {
            var zoneData = _zoneAdData[zone];
            zoneData.Pending = false;
            zoneData.Id = null;
            zoneData.RequestResult = TapsellAdData.AdRequestResult.NoAd;
        },
        (error) =>
        {
            var zoneData = _zoneAdData[zone];
            zoneData.Pending = false;
            zoneData.Id = null;
            zoneData.RequestResult = TapsellAdData.AdRequestResult.Error;
        },
        (zoneId) =>
        {
            var zoneData = _zoneAdData[zone];
            zoneData.Pending = false;
            zoneData.Id = null;
            zoneData.RequestResult = TapsellAdData.AdRequestResult.NoNetwork;
        },
        (result) =>
         {
             var zoneData = _zoneAdData[zone];
             zoneData.Pending = false;
             zoneData.Id = null;
             zoneData.RequestResult = TapsellAdData.AdRequestResult.Expiring;
         });
    }

    public void AdRequestService()
    {
        if (!isActiveAndEnabled) return;

        var networkState = Application.internetReachability;
        if (networkState == NetworkReachability.NotReachable) return;

        if (AlwaysCacheZones == null || AlwaysCacheZones.Length == 0) return;

        // Ads are requested as cached only on a local-area connection, not on a carrier data
        // connection.
        var cached = networkState == NetworkReachability.ReachableViaLocalAreaNetwork;
        foreach (var zone in AlwaysCacheZones)
        {
            RequestAd(zone, cached);
        }
    }

    /// <summary>
    /// Returns None for a zone never requested.
    /// </summary>
    public TapsellAdData.AdRequestResult AdRequestResult(string zoneId)
    {
        if (!_zoneAdData.TryGetValue(zoneId, out TapsellAdData storedData))
        {
            return TapsellAdData.AdRequestResult.None;
        }
        return storedData.RequestResult;
    }

    public void PlayAd(string zoneId)
    {
        if (!_zoneAdData.TryGetValue(zoneId, out TapsellAdData storedData))
        {
            return;
        }
        if (storedData.RequestResult != TapsellAdData.AdRequestResult.Ready)
        {
            return;
        }

        // Resetting before showing lets the next pass request a fresh ad and keeps a second PlayAd
        // from reusing this one; storedAd has the zone because Ready is set only alongside storing
        // the ad.
        storedData.Id = null;
        storedData.RequestResult = TapsellAdData.AdRequestResult.None;

        var showOptions = new TapsellShowOptions
        {
            backDisabled = false,
            immersiveMode = false,
            rotationMode = TapsellShowOptions.ROTATION_UNLOCKED,
            showDialog = true
        };

        Tapsell.showAd(storedAd[zoneId], showOptions);
    }

    public void RegisterVideoResultListener(UnityAction<TapsellAdFinishedResult> action)
    {
        _videoResult.AddListener(action);
    }

    public void RemoveVideoResultListener(UnityAction<TapsellAdFinishedResult> action)
    {
        _videoResult.RemoveListener(action);
    }
}
}
