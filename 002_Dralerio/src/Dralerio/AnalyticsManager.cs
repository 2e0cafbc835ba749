/*
 * Builds a compact snapshot of the player's progress, currencies, purchases, streaks and stage
 * unlocks, and posts it as JSON to an analytics endpoint. Start caches the shared Entitas pool and
 * player entity, and Log must not run before Start because the snapshot reads that player. Each
 * Log call bumps a shared counter and starts LogAsync, which waits three seconds and then gives up
 * if a newer call arrived or the remote segment has not been received, so a burst of calls
 * produces one post. A forced log skips both the wait and these checks. The remaining methods back
 * developer UI: showing the snapshot, setting the segment and granting currency.
 */
using Dralerio.Component.Currency;
using Dralerio.Component.PlayerData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using UnityEngine;
using UnityEngine.UI;

namespace Dralerio
{
    public class AnalyticsManager : MonoBehaviour
    {
        [Serializable]
        public class AnalyticsData
        {
            public string u, v, sr;
            public int s, lg, l, xp;
            public int TT;
            public double ALS;
            
            public int go, TEGo, GoP;
            public long SMFGo;

            public int ge, TEGe, GeP;
            public long SMFGe;

            public int BP;
            public long SMFB;

            public int UA;
            public int CDR, MDR;
            public long LDR;

            public int TWA, MWA;

            public List<Stage> s_ = new List<Stage>();
            public List<LevelStat> LS_ = new List<LevelStat>();
            public List<Purchase> p_ = new List<Purchase>();

            public AnalyticsData(Player player)
            {
                u = player.deviceID;
                v = Application.version;
                sr = player.source;
                s = player.abTestSegment;
                // A negative login count is reported as 0.
                lg = Mathf.Max(player.logins, 0);
                TT = player.totalTries;
                // The stored level is reported one higher, so stored level 0 appears as 1; stage
                // and purchase levels below get the same offset.
                l = player.Level + 1;
                xp = player.Xp;

                var sumOfAllStars = 0;
                var countOfAllLevels = 0;
                foreach (var stage in player.Stages)
                {
                    countOfAllLevels += stage.Value.LevelStars.Count;
                    sumOfAllStars += stage.Value.LevelStars.Sum(kvp => kvp.Value);
                }

                // Average stars over every level in every stage, rounded to two places: 7 stars
                // across 3 levels gives 2.33. With no levels the value is 0 instead of a division
                // by zero.
                ALS = countOfAllLevels == 0 ? 0 : Math.Round((double)sumOfAllStars / countOfAllLevels, 2);
                
                go = player.Gold;
                TEGo = player.Stats.TotalGoldEarned;
                GoP = player.ShoppingInfo.goldPurchases;
                SMFGo = player.ShoppingInfo.spentMoneyForGold;


                ge = player.Gem;
                TEGe = player.Stats.TotalGemEarned;
                GeP = player.ShoppingInfo.gemPurchases;
                SMFGe = player.ShoppingInfo.spentMoneyForGem;


                BP = player.ShoppingInfo.bundlePurchases;
                SMFB = player.ShoppingInfo.spentMoneyForBundle;


                UA = player.Achievements.Where(a => a.Value.Unlocked).Count();

                
                CDR = player.DailyReward.CurrentStreak;
                MDR = player.DailyReward.MaxStreak;
                   // The stored timestamp is decoded from DateTime binary form and then relabeled
                   // as UTC without changing its clock value, before being turned into Unix
                   // seconds.
                   var time = DateTime.FromBinary(player.DailyReward.LastClaimTimestamp);
                   time = DateTime.SpecifyKind(time, DateTimeKind.Utc);
                LDR =  new DateTimeOffset(time).ToUnixTimeSeconds();
                
                TWA = player.VideoReward.totalWatchedAds;
                MWA = player.VideoReward.MaxStreak;

                foreach (var stage in player.Stages)
                {
                    // Only unlocked stages are listed, each with the level it opened at plus one.
                    if (stage.Value.Unlocked)
                    {
                        s_.Add(new AnalyticsManager.AnalyticsData.Stage
                        {
                            n = stage.Key,
                            l = stage.Value.openedAtLvl + 1
                        });
                    }
                }

                foreach (var stat in player.playerLevelStats)
                {
                    LS_.Add(new LevelStat
                    {
                        SV = stat.shopVisits,
                        AS = string.Format("{0:0.00}", stat.averageStars).TrimEnd('0').TrimEnd('.')
                    });
                }

                foreach (var purchase in player.ShoppingInfo.Bills)
                {
                    p_.Add(new Purchase
                    {
                        s = purchase.PackageSku,
                        p = purchase.Price,
                        l = purchase.PlayerLevel + 1,
                        t = purchase.PurchaseTimestamp,
                        tk = purchase.Token
                    });
                }
            }
            
            [Serializable]
            public class Stage
            {
                public string n;
                public int l;
            }
            
            [Serializable]
            public class LevelStat
            {
                public int SV;
                public string AS;
            }
            
            [Serializable]
            public class Purchase
            {
                public string s;
                public int p;
                public int l;
                public long t;
                public string tk;
            }
        }
        
        public static AnalyticsData playerData;
        
        public GameObject logCanvas;
        public Text logText;
        public InputField segmentInputField;
        private static Player player;
        private static Entitas.Pool pool;
        /// <summary>
        /// Starts at -1 so the first Log call uses index 0; LogAsync compares its own index with
        /// this value to detect newer calls.
        /// </summary>
        private static int logIndex = -1;

        // Start is called before the first frame update
        void Start()
        {
            pool = Entitas.Pools.sharedInstance.data;
            player = pool.playerEntity.player;
            if (Kernel.Instance.developerMode)
            {
                logCanvas.SetActive(true);
            }
        }

        [ContextMenu("Log")]
        public static void Log(bool force = false)
        {
            // Incrementing before starting LogAsync lets any earlier pending call see a mismatch
            // after its delay and cancel itself.
            logIndex++;
            LogAsync(logIndex, force);
        }

        private static async void LogAsync(int requestIndex, bool force)
        {
            if (Kernel.Instance.developerMode)
                Debug.Log("[AnalyticsManager] Preparing to log to Analytics Server");
            if (!force)
                await Task.Delay(3000);
            
            // The snapshot is stored in playerData even when the request is cancelled just below.
            AnalyticsManager.playerData = new AnalyticsData(player);
            if (!force)
                if (AnalyticsManager.logIndex != requestIndex || !RemoteConfig.RecievedSegment)
                {
                    if (Kernel.Instance.developerMode)
                        Debug.Log("[AnalyticsManager] Cancelled logging to Analytics Server");
                    return;
                }
            if (Kernel.Instance.developerMode)
                Debug.Log("[AnalyticsManager] logging to Analytics Server");
            
            var jsonData = JsonUtility.ToJson(AnalyticsManager.playerData);

            // The form fields carry a fixed key, the app version and the JSON snapshot.
            var values = new Dictionary<string, string>
            {
                { "p", "YOUR_ANALYTICS_PASSWORD" },
                { "v", Application.version },
                { "d", jsonData }
            };

            var content = new FormUrlEncodedContent(values);
            // Test builds post to a separate test path.
            var LOG_URL = "babapaz/" + (Kernel.Instance.isTestVersion ? "test/" : "") + "analytics/SendAnalyticsData_v2.php";
            // The success and failure callbacks do nothing, so a failed post is not retried or
            // recorded here.
            HttpClientUtility.PostToAnalytics(LOG_URL, content, "[AnalyticsManager] LogAsync", (string res) => { }, () => { });
        }

        public void ShowLog()
        {
            // Builds a fresh, pretty-printed snapshot without posting it or touching playerData.
            logText.text = JsonUtility.ToJson(new AnalyticsData(player), true);
        }

        public void SetSegment()
        {
            var value = -1;
            // Non-numeric text clears the field; numeric text sets the segment from the original
            // string and forces an immediate log.
            if (Int32.TryParse(segmentInputField.text, out value))
            {
                RemoteConfig.SetSegment(segmentInputField.text, true);
                Log(true);
            }
            else
            {
                segmentInputField.text = String.Empty;
            }
        }

        public void AddXp()
        {
            // Each helper creates a new entity carrying an add-currency request tagged as an
            // initial resource: 100 Xp here, 2000 gold and 100 gems below.
            pool.CreateEntity().AddAddCurrency(CurrencyType.Xp, 100, CurrencySource.InitialResource, String.Empty);
        }

        public void AddGold()
        {
            pool.CreateEntity().AddAddCurrency(CurrencyType.Gold, 2000, CurrencySource.InitialResource, String.Empty);
        }

        public void AddGem()
        {
            pool.CreateEntity().AddAddCurrency(CurrencyType.Gem, 100, CurrencySource.InitialResource, String.Empty);
        }
    }
}
