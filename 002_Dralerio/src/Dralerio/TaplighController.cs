/*
 * Drives Tapligh rewarded ads. Start initializes the SDK, hooks its callbacks and starts Tick,
 * which waits for initialization, marks the service available and then every five real-time
 * seconds loads an ad when none is loaded or pending. Load callbacks store the ad token and end
 * the pending request, and the end of a shown ad clears the loaded flag so Tick loads the next. A
 * non-zero reward triggers token verification, and only a verified SUCCESS raises OnRewardTime.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dralerio
{
public class TaplighController : MonoBehaviour
{
    private const string TOKEN = "YOUR_TAPLIGH_TOKEN";
    private const string UNIT_CODE = "YOUR_TAPLIGH_UNIT_CODE";
    private const bool TEST_MODE = false;

    private static TaplighController instance;

    /// <summary>
    /// Token of the latest loaded ad, copied into rewardToken when a reward arrives.
    /// </summary>
    private string adToken = string.Empty;
    // The token of the rewarded ad, kept for a retried verification after a new ad has loaded.
    private string rewardToken = string.Empty;
    /// <summary>
    /// Tick clears this before LoadAd and the ready and error callbacks set it again, so at most
    /// one load request is outstanding.
    /// </summary>
    private bool loadRequestFinished = true;

    public static event Action OnRewardTime;
    /// <summary>
    /// Set on a successful load and cleared when a shown ad ends, whatever its result.
    /// </summary>
    public static bool HaveLoadedAd { get; private set; } = false;
    /// <summary>
    /// Becomes true once Tick sees initialization done and is not set back to false by this class.
    /// </summary>
    public static bool IsAvailable { get; private set; } = false;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Listeners are set right after Initialize; Tick then polls IsInitializeDone every half
        // second before any load.
        Tapligh.Reward.Initialize(TOKEN, TEST_MODE);
        Tapligh.Reward.OnLoadReadyListener = OnloadReady;
        Tapligh.Reward.OnLoadErrorListener = OnLoadError;
        Tapligh.Reward.OnAdListener = OnShowEnd;
        Tapligh.Reward.OnRewardReadyListener = OnRewardReady;
        Tapligh.Reward.OnTokenVerifyFinishedListener = OnTokenVerify;

        StartCoroutine(Tick());
    }

    /// <summary>
    /// Does not check HaveLoadedAd or IsAvailable itself.
    /// </summary>
    public static void ShowAd()
    {
        Tapligh.Reward.ShowAd(UNIT_CODE);
    }

    #region Private

    private void OnloadReady(string unit, string token)
    {
        if (Kernel.Instance.developerMode)
        {
            Debug.Log($"[TaplighController] OnloadReady | token :{token} | UNIT: {unit}");
        }

        adToken = token;
        HaveLoadedAd = true;

        loadRequestFinished = true;
    }

    /// <summary>
    /// After an error only the pending flag is cleared, so the next Tick pass, within five seconds,
    /// requests again; the switch only builds a label for the developer log.
    /// </summary>
    private void OnLoadError(string unit, LoadErrorStatus error)
    {
        if (Kernel.Instance.developerMode)
        {
            string strerror = null;
            switch (error)
            {
                case LoadErrorStatus.NO_INTERNET_ACCSSES:
                    strerror = "NO INTERNET ACCSSES";
                    break;
                case LoadErrorStatus.APP_NOT_FOUND:
                    strerror = "APP NOT FOUND";
                    break;
                case LoadErrorStatus.AD_UNIT_DISABLED:
                    strerror = "AD UNIT DISABLED";
                    break;
                case LoadErrorStatus.AD_UNIT_NOT_FOUND:
                    strerror = "AD UNIT NOT FOUND";
                    break;
                case LoadErrorStatus.AD_UNIT_NOT_READY:
                    strerror = "AD UNIT NOT READY";
                    break;
                case LoadErrorStatus.INTERNAL_ERROR:
                    strerror = "INTERNAL ERROR";
                    break;
                case LoadErrorStatus.NO_AD_READY:
                    strerror = "NO AD READY";
                    break;
            }
            Debug.Log($"[TaplighController] OnLoadError | UNIT :{unit} | error: {strerror}");
        }

        loadRequestFinished = true;
    }

    /// <summary>
    /// Any result, whether watched, skipped, clicked or failed, marks the ad as used; payment comes
    /// only through OnRewardReady and verification.
    /// </summary>
    private void OnShowEnd(AdResult result, string token)
    {
        if (Kernel.Instance.developerMode)
        {
            string strresult = null;
            switch (result)
            {
                case AdResult.NO_INTERNET_ACSSES:
                    strresult = "NO INTERNET ACSSES";
                    break;
                case AdResult.BAD_TOKEN_USED:
                    strresult = "BAD TOKEN USED";
                    break;
                case AdResult.NO_AD_READY:
                    strresult = "NO AD READY";
                    break;
                case AdResult.INTERNAL_ERROR:
                    strresult = "INTERNAL ERROR";
                    break;
                case AdResult.TOKEN_EXPIRED:
                    strresult = "TOKEN EXPIRED";
                    break;
                case AdResult.AD_CLICKED:
                    strresult = "AD CLICKED";
                    break;
                case AdResult.AD_IMAGE_CLOSED:
                    strresult = "AD IMAGE CLOSED";
                    break;
                case AdResult.AD_VIDEO_CLOSED_AFTER_FULL_VIEW:
                    strresult = "AD VIDEO CLOSED AFTER FULL VIEW";
                    break;
                case AdResult.AD_VIDEO_CLOSED_ON_VIEW:
                    strresult = "AD VIDEO CLOSED ON VIEW";
                    break;
                case AdResult.SKIP_AND_CLICKED:
                    strresult = "SKIP AND CLICKED";
                    break;
                case AdResult.SKIP_AND_CLOSED:
                    strresult = "SKIP AND CLOSED";
                    break;
            }
            Debug.Log($"[TaplighController] OnShowEnd | token :{token} | result: {strresult}");
        }

        HaveLoadedAd = false;
    }

    private void OnRewardReady(string reward)
    {
        if (Kernel.Instance.developerMode)
        {
            Debug.Log($"[TaplighController] OnRewardReady | reward: {reward}");
        }

        // A reward of "0" is taken as no reward, so no verification runs.
        if (reward != "0")
        {
            rewardToken = adToken;
            Tapligh.Reward.VerifyToken(rewardToken);
        }
    }

    private void OnTokenVerify(TokenResult tokenResult)
    {
        if (Kernel.Instance.developerMode)
        {
            string strtoken = null;
            switch (tokenResult)
            {
                case TokenResult.INTERNAL_ERROR:
                    strtoken = "ENTERNAL ERRROR";
                    break;
                case TokenResult.NOT_USED:
                    strtoken = "NOT USED";
                    break;
                case TokenResult.SUCCESS:
                    strtoken = "SUCCESS";
                    break;
                case TokenResult.TOKEN_EXPIRED:
                    strtoken = "TOKEN EXPIRED";
                    break;
                case TokenResult.TOKEN_NOT_FOUND:
                    strtoken = "TOKEN NOT FOUND";
                    break;
            }
            Debug.Log($"[TaplighController] OnTokenVerify | result: {strtoken}");
        }

        // Each NOT_USED schedules another retry, so retries go on until another result arrives;
        // results other than SUCCESS and NOT_USED end without a reward.
        switch (tokenResult)
        {
            case TokenResult.SUCCESS:
                OnRewardTime?.Invoke();
                break;

            case TokenResult.NOT_USED:
                StartCoroutine(VerifyAgain());
                break;
        }
    }

    /// <summary>
    /// Real-time waits keep polling and loading going while timeScale is zero, for example when the
    /// game is paused.
    /// </summary>
    private IEnumerator Tick()
    {
        while (!Tapligh.Reward.IsInitializeDone())
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }

        if (Kernel.Instance.developerMode)
        {
            Debug.Log("[TaplighController] Tapligh SDK Initialized");
        }
        IsAvailable = true;

        while (true)
        {
            // E.g. after an ad is shown, HaveLoadedAd is false and no request is pending, so this
            // pass loads; passes during that load skip.
            if (!HaveLoadedAd && loadRequestFinished)
            {
                loadRequestFinished = false;
                Tapligh.Reward.LoadAd(UNIT_CODE);
            }
            yield return new WaitForSecondsRealtime(5f);
        }
    }

    private IEnumerator VerifyAgain()
    {
        // Waits one real-time second between retries.
        yield return new WaitForSecondsRealtime(1f);
        Tapligh.Reward.VerifyToken(rewardToken);
    }

    #endregion
}
}
