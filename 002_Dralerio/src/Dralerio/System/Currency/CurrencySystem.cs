/*
 * Applies requests to spend or grant player currency. Each request entity carries an add or use
 * component, which is applied to the single player entity's Player data, and the entity is then
 * destroyed. Before a change, the player's stored hash is checked with PlayerController. After a
 * change, the hash is recomputed, the Player component is re-triggered so other systems react, the
 * data is saved and a GameAnalytics resource event is sent. Spend requests report back through
 * their own callback, with a success flag and the currencies that fell short.
 */
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using Entitas;
using Dralerio.Component.Currency;
using Dralerio.Component.PlayerData;
using Dralerio.LevelDesign;
using Dralerio.System.Wave;
using Dralerio.Ui.Controllers;
using Dralerio.Utilities;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Events;

namespace Dralerio.System.Currency
{
    public class CurrencySystem : ISetPool, IMultiReactiveSystem
    {
        Entitas.Pool _pool;

        public TriggerOnEvent[] triggers { get; private set; }

        public void SetPool(Entitas.Pool pool)
        {
            _pool = pool;
            // The system reacts only when an AddCurrency or UseCurrency component is added to an
            // entity, not when one is replaced or removed.
            triggers = new TriggerOnEvent[]
            {
                DataMatcher.AddCurrency.OnEntityAdded(),
                DataMatcher.UseCurrency.OnEntityAdded()
            };
        }

        public void Execute(List<Entitas.Entity> entities)
        {
            foreach (Entitas.Entity entity in entities)
            {
                // If an entity has both components, only the spend is handled.
                if (entity.hasUseCurrency)
                {
                    UseCurrency(entity.useCurrency);
                }

                else if (entity.hasAddCurrency)
                {
                    AddCurrency(entity.addCurrency);
                }

                // Every request entity is destroyed after handling, so each request runs once.
                _pool.DestroyEntity(entity);
            }
        }

        private void UseCurrency(UseCurrencyComponent component)
        {
            var playerEntity = _pool.playerEntity;
            Player player = playerEntity.player;
            List<CurrencyType> outType = null;
            // On a hash mismatch the player's critical stats are reset and saved. The callback
            // then gets false with an empty list, and nothing is spent.
            bool valid = PlayerController.Instance.CheckHash(player);
            if (!valid)
            {
                UIManager.ShowNotification(PrefabRepository.Instance.PopupBack, -1f, false,
                    "نکن داداش", "جای این هکر بازی ها برو بازیتو خوب کن!",
                    PrefabRepository.Instance.PoliceIcon, null);
                PlayerController.Instance.ResetCriticalStats(player);
                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
                DataSerialization.SavePlayerData(player);
                component.Callback(false, new List<CurrencyType>(0));
                return;
            }
            // Types other than Gem and Gold leave value at 0, so any positive amount of them fails
            // and a zero amount passes. For example, Gem 5 against player.Gem 3 fails, since 5 <=
            // 3 is false.
            bool result = component.Currencies.TrueForAll(pair =>
            {
                int value = 0;
                if (pair.Key == CurrencyType.Gem)
                {
                    value = player.Gem;
                }

                else if (pair.Key == CurrencyType.Gold)
                {
                    value = player.Gold;
                }

                return pair.Value <= value;
            });

            if (!result)
            {
                // Collects the types whose amount exceeds the balance. For example, {Gem:5,
                // Gold:10} with Gem 3 and Gold 20 gives [Gem].
                outType = component.Currencies.Where(pair =>
                {
                    int value = 0;
                    if (pair.Key == CurrencyType.Gem)
                    {
                        value = player.Gem;
                    }

                    else if (pair.Key == CurrencyType.Gold)
                    {
                        value = player.Gold;
                    }

                    return pair.Value > value;
                }).Select(pair => pair.Key).ToList();

                // A Fake request only checks affordability: it shows no popup and deducts nothing.
                if (!component.Fake)
                {
                    if (outType.Contains(CurrencyType.Gem) || outType.Contains(CurrencyType.Gold))
                    {
                        bool isGem = outType.Contains(CurrencyType.Gem);
                        // The gem icon is shown whenever gems are short, even if gold is short
                        // too.
                        Sprite img = !isGem ? PrefabRepository.Instance.GoldIcon : PrefabRepository.Instance.GemIcon;
                        UIManager.ShowNotification(PrefabRepository.Instance.PopupYesNo, -1f, false,
                            "پول نداری", "ارباب پولتون کمه برا این جنس. میخواین بریم فروشگاه؟",
                            img,
                            new[] {"GoToShop", "Back"},
                            new[] {"بریم", "خیر"}, new UnityAction[]
                            {
                                () =>
                                {
                                    UIManager.ShowUiElement("ShopPage");
                                    // This history entry hides ShopPage, so navigating back closes
                                    // the shop.
                                    UIManager.Navigation navigation = new UIManager.Navigation()
                                    {
                                        hideElements = new List<string>() {"ShopPage"},
                                    };
                                    UIManager.AddItemToNavigationHistory(navigation);
                                },
                                () => { }
                            }, null);
                    }

                    else if (outType.Contains(CurrencyType.Gold))
                    {
                        UIManager.ShowNotification(PrefabRepository.Instance.PopupBack, -1f, false,
                            "پول نداری", "برو کار می کن مگو چیست کار...باید بیشتر پول جمع کنی !!!",
                            PrefabRepository.Instance.GoldIcon, null);
                    }
                }
            }

            // When result is true, outType is still null, so the callback receives null rather
            // than an empty list.
            if (result && !component.Fake)
            {
                component.Currencies.ForEach(pair =>
                {
                    // Zero amounts are skipped, so they cause neither a deduction nor an analytics
                    // event.
                    if (pair.Value == 0) return;
                    if (pair.Key == CurrencyType.Gem)
                        player.Gem -= pair.Value;
                    else if (pair.Key == CurrencyType.Gold)
                        player.Gold -= pair.Value;
                    
                    GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, pair.Key.ToString(), pair.Value,component.Usage.ToString(),component.UsageId);
                });
                // The hash is recomputed only after all deductions, so the next CheckHash matches
                // the new balances.
                player.Hash = PlayerController.Instance.ComputeHash(player);
                playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
                DataSerialization.SavePlayerData(player);
            }
            component.Callback(result, outType);
        }

        private void AddCurrency(AddCurrencyComponent component)
        {
            // Zero or negative amounts are ignored entirely: there is no hash check, save or
            // analytics event.
            if (component.Amount <= 0)
            {
                return;
            }

            var playerEntity = _pool.playerEntity;
            Player player = playerEntity.player;
            bool valid = PlayerController.Instance.CheckHash(player);
            // Unlike spending, a failed check here resets the stats but still applies the grant
            // afterwards.
            if (!valid)
            {
                PlayerController.Instance.ResetCriticalStats(player);
            }

            // A currency other than Gem, Gold or Xp changes no balance, yet it is still rehashed,
            // saved and logged.
            if (component.Currency == CurrencyType.Gem)
                player.Gem += component.Amount;
            else if (component.Currency == CurrencyType.Gold)
                player.Gold += component.Amount;
            else if (component.Currency == CurrencyType.Xp)
                player.Xp += component.Amount;
            player.Hash = PlayerController.Instance.ComputeHash(player);
            playerEntity.TriggerComponentReplacement(DataComponentIds.Player);
            DataSerialization.SavePlayerData(player);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, component.Currency.ToString(), component.Amount, component.Source.ToString(), component.SourceId);
        }
    }
}
