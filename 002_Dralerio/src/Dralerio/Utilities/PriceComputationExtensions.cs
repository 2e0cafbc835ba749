/*
 * Computes in-game prices for orders by walking each order down to ingredient enums and summing
 * the per-portion price that StatHelper.GetFoodStat returns for a Constants.Food id. The two order
 * overloads sum their item collections through the compound overloads (sandwich, cholo, cake,
 * pizza, fries, soup and others). Those add fixed ingredient costs and price their enum-typed
 * parts, and MaterialComponent dispatches on its Type to the same enum overloads. A null
 * collection or an unmatched enum value adds zero. The tip helpers read the player's stage data
 * each call and add its interior stat bonuses to a base rate or a time limit.
 */
using System.Linq;

namespace Dralerio.Utilities
{
    public static class PriceComputationExtensions
    {
        /// <summary>
        /// Every leaf price goes through this lookup, so the numbers come from the food stat data
        /// for each id. The stat is read again on each call, with no caching here.
        /// </summary>
        private static int GetFoodPrice(string id)
        {
            var foodStat = StatHelper.GetFoodStat(id);
            return foodStat.PricePerPortion;
        }
        
        #region Order

        /// <summary>
        /// Each Sum(ComputePrice) takes the overload that matches the collection's element type at
        /// compile time. A null collection is skipped and an empty one adds 0. Example: one
        /// sandwich priced 29 and two drinks at 10 each give 29 + 20 = 49.
        /// </summary>
        public static int ComputePrice(this Component.GameData.Order order)
        {
            int price = 0;
            if (order.Sandwiches != null)
                price += order.Sandwiches.Sum(ComputePrice);
            if (order.Choloes != null)
                price += order.Choloes.Sum(ComputePrice);
            if (order.Cakes != null)
                price += order.Cakes.Sum(ComputePrice);
            if (order.Pizzas != null)
                price += order.Pizzas.Sum(ComputePrice);
            if (order.Drinks != null)
                price += order.Drinks.Sum(ComputePrice);
            if (order.Pashmaks != null)
                price += order.Pashmaks.Sum(ComputePrice);
            if (order.Fries != null)
                price += order.Fries.Sum(ComputePrice);
            if (order.Soups != null)
                price += order.Soups.Sum(ComputePrice);
            if (order.Ajils != null)
                price += order.Ajils.Sum(ComputePrice);
            if (order.FriedMushrooms != null)
                price += order.FriedMushrooms.Sum(ComputePrice);
            return price;
        }
        
        /// <summary>
        /// Has the same body as the GameData order overload, but for the wave's OrderComponent. A
        /// collection added to only one of the two overloads would make the same order price
        /// differently depending on which type is priced.
        /// </summary>
        public static int ComputePrice(this Component.Wave.OrderComponent order)
        {
            int price = 0;
            if (order.Sandwiches != null)
                price += order.Sandwiches.Sum(ComputePrice);
            if (order.Choloes != null)
                price += order.Choloes.Sum(ComputePrice);
            if (order.Cakes != null)
                price += order.Cakes.Sum(ComputePrice);
            if (order.Pizzas != null)
                price += order.Pizzas.Sum(ComputePrice);
            if (order.Drinks != null)
                price += order.Drinks.Sum(ComputePrice);
            if (order.Pashmaks != null)
                price += order.Pashmaks.Sum(ComputePrice);
            if (order.Fries != null)
                price += order.Fries.Sum(ComputePrice);
            if (order.Soups != null)
                price += order.Soups.Sum(ComputePrice);
            if (order.Ajils != null)
                price += order.Ajils.Sum(ComputePrice);
            if (order.FriedMushrooms != null)
                price += order.FriedMushrooms.Sum(ComputePrice);
            return price;
        }

        #endregion

        #region Compound

        /// <summary>
        /// Bread is charged on every sandwich, even when the meal and sauce are None, which price
        /// at 0. Example: bread 5, meal 20, sauce 2 and two extras at 1 each give 5 + 20 + 2 + 2 =
        /// 29.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.SandwichComponent sandwich)
        {
            var price = 0;
            price += GetFoodPrice(Constants.Food.Bread);
            price += ComputePrice(sandwich.Meal);
            price += ComputePrice(sandwich.Sauce);
            if (sandwich.Extras != null)
                price += sandwich.Extras.Sum(ComputePrice);
            return price;
        }

        /// <summary>
        /// Unlike a sandwich, a cholo has no fixed charge. Base and meal each cost 0 when None, so
        /// an empty cholo with no extras costs 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.CholoComponent cholo)
        {
            var price = 0;
            price += ComputePrice(cholo.Base);
            price += ComputePrice(cholo.Meal);
            if (cholo.Extras != null)
                price += cholo.Extras.Sum(ComputePrice);
            return price;
        }
        
        /// <summary>
        /// The cake base is charged only when HasBase is set. The type and dressing enums cost 0
        /// when None, and each fruit in a non-null list is added through the fruit overload.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.CakeComponent cake)
        {
            var price = 0;
            if (cake.HasBase)
                price += GetFoodPrice(Constants.Food.CakeBase);
            price += ComputePrice(cake.Type);
            price += ComputePrice(cake.Dressing);
            if (cake.Fruits != null)
                price += cake.Fruits.Sum(ComputePrice);
            return price;
        }

        /// <summary>
        /// The price is the bread for the pizza's type plus each extra. Anything else on the pizza
        /// is charged only if it appears in Extras.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.PizzaComponent pizza)
        {
            var price = 0;
            price += ComputePrice(pizza.Type);
            if (pizza.Extras != null)
                price += pizza.Extras.Sum(ComputePrice);
            return price;
        }
        
        #endregion
        
        #region Types

        /// <summary>
        /// Maps each meal to its Constants.Food id. None and any value outside the listed cases
        /// both return 0, so an unset meal slot adds nothing to a compound price.
        /// </summary>
        public static int ComputePrice(this Component.Material.MealType mealType)
        {
            switch (mealType)
            {
                case Component.Material.MealType.Burger:
                    return GetFoodPrice(Constants.Food.MealBurger);
                case Component.Material.MealType.Dralerio:
                    return GetFoodPrice(Constants.Food.MealDralerio);
                case Component.Material.MealType.Hotdog:
                    return GetFoodPrice(Constants.Food.MealHotdog);
                case Component.Material.MealType.Koobideh:
                    return GetFoodPrice(Constants.Food.MealKoobideh);
                case Component.Material.MealType.Barg:
                    return GetFoodPrice(Constants.Food.MealBarg);
                case Component.Material.MealType.Jooj:
                    return GetFoodPrice(Constants.Food.MealJooj);
                case Component.Material.MealType.None:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Rice and bread bases have separate ids. None and unknown values cost 0, which lets a
        /// cholo without a base still be priced.
        /// </summary>
        public static int ComputePrice(this Component.Material.CholoBase baseType)
        {
            switch (baseType)
            {
                case Component.Material.CholoBase.Rice:
                    return GetFoodPrice(Constants.Food.BaseRice);
                case Component.Material.CholoBase.Bread:
                    return GetFoodPrice(Constants.Food.BaseBread);
                case Component.Material.CholoBase.None:
                    return 0;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Cake and cupcake map to different ids. None and any unlisted value return 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.CakeType cakeType)
        {
            switch (cakeType)
            {
                case Component.Material.CakeType.Cake:
                    return GetFoodPrice(Constants.Food.CakeGhaleb);
                case Component.Material.CakeType.Cupcake:
                    return GetFoodPrice(Constants.Food.CupcakeGhaleb);
                case Component.Material.CakeType.None:
                    return 0;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Round and square pizza bread are priced separately. None and any unlisted value return
        /// 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.PizzaType pizzaType)
        {
            switch (pizzaType)
            {
                case Component.Material.PizzaType.Round:
                    return GetFoodPrice(Constants.Food.PizzaBreadRound);
                case Component.Material.PizzaType.Square:
                    return GetFoodPrice(Constants.Food.PizzaBreadSquare);
                case Component.Material.PizzaType.None:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Used directly for sandwich sauces, and by MaterialComponent when its Type is Sauce. None
        /// and unknown values cost 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.SauceType sauceType)
        {
            switch (sauceType)
            {
                case Component.Material.SauceType.Khardal:
                    return GetFoodPrice(Constants.Food.SauceKhardal);
                case Component.Material.SauceType.Ketchup:
                    return GetFoodPrice(Constants.Food.SauceKetchup);
                case Component.Material.SauceType.None:
                    return 0;
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Cream and chocolate dressings have their own ids. None and any other value price at 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.DressingType dressingType)
        {
            switch (dressingType)
            {
                case Component.Material.DressingType.Cream:
                    return GetFoodPrice(Constants.Food.DressingCream);
                case Component.Material.DressingType.Chocolate:
                    return GetFoodPrice(Constants.Food.DressingChocolate);
                case Component.Material.DressingType.None:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// There is no None case here, so any value outside the eleven listed extras reaches the
        /// default branch and costs 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.ExtrasType extrasType)
        {
            switch (extrasType)
            {
                case Component.Material.ExtrasType.Lettuce:
                    return GetFoodPrice(Constants.Food.ExtrasLettuce);
                case Component.Material.ExtrasType.Pickles:
                    return GetFoodPrice(Constants.Food.ExtrasPickles);
                case Component.Material.ExtrasType.Tomato:
                    return GetFoodPrice(Constants.Food.ExtrasTomato);
                case Component.Material.ExtrasType.Narenj:
                    return GetFoodPrice(Constants.Food.ExtrasNarenj);
                case Component.Material.ExtrasType.Herbs:
                    return GetFoodPrice(Constants.Food.ExtrasHerbs);
                case Component.Material.ExtrasType.Olives:
                    return GetFoodPrice(Constants.Food.ExtrasOlives);
                case Component.Material.ExtrasType.Pepper:
                    return GetFoodPrice(Constants.Food.ExtrasPepper);
                case Component.Material.ExtrasType.Mushroom:
                    return GetFoodPrice(Constants.Food.ExtrasMushroom);
                case Component.Material.ExtrasType.Cheese:
                    return GetFoodPrice(Constants.Food.ExtrasCheese);
                case Component.Material.ExtrasType.Sausage:
                    return GetFoodPrice(Constants.Food.ExtrasSausage);
                case Component.Material.ExtrasType.Sauce:
                    return GetFoodPrice(Constants.Food.ExtrasSauce);
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Only the three listed fruits have a price. Every other value, including any empty or
        /// None value the enum may have, returns 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.FruitType fruitType)
        {
            switch (fruitType)
            {
                case Component.Material.FruitType.Toot:
                    return GetFoodPrice(Constants.Food.FruitToot);
                case Component.Material.FruitType.Kivi:
                    return GetFoodPrice(Constants.Food.FruitKivi);
                case Component.Material.FruitType.Gilas:
                    return GetFoodPrice(Constants.Food.FruitGilas);
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Only cola, doogh and sprite are priced. Any other drink value returns 0 rather than
        /// failing.
        /// </summary>
        public static int ComputePrice(this Component.Material.DrinkType drinkType)
        {
            switch (drinkType)
            {
                case Component.Material.DrinkType.Cola:
                    return GetFoodPrice(Constants.Food.DrinkCola);
                case Component.Material.DrinkType.Doogh:
                    return GetFoodPrice(Constants.Food.DrinkDoogh);
                case Component.Material.DrinkType.Sprite:
                    return GetFoodPrice(Constants.Food.DrinkSprite);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The three listed ajil kinds map to their own ids. Any other value returns 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.AjilType ajilType)
        {
            switch (ajilType)
            {
                case Component.Material.AjilType.Peste:
                    return GetFoodPrice(Constants.Food.AjilPeste);
                case Component.Material.AjilType.Fandogh:
                    return GetFoodPrice(Constants.Food.AjilFandogh);
                case Component.Material.AjilType.Badoom:
                    return GetFoodPrice(Constants.Food.AjilBadoom);
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// Only the Default value is priced, using the single Pashmak id. Every other value returns
        /// 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.PashmakType pashmakType)
        {
            switch (pashmakType)
            {
                case Component.Material.PashmakType.Default:
                    return GetFoodPrice(Constants.Food.Pashmak);
                default:
                    return 0;
            }
        }
        
        /// <summary>
        /// The flag alone decides the price: the fixed FriedMushroom price when set, otherwise 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.FriedMushromComponent mushroom)
        {
            if (mushroom.HasMushroom)
                return GetFoodPrice(Constants.Food.FriedMushroom);
            return 0;
        }
        
        /// <summary>
        /// Samosas, salad, granada and garlic bread have ids. Any other value costs 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.ConsumableType consumableType)
        {
            switch (consumableType)
            {
                case Component.Material.ConsumableType.Samosas:
                    return GetFoodPrice(Constants.Food.ConsumableSamosas);
                case Component.Material.ConsumableType.Salad:
                    return GetFoodPrice(Constants.Food.ConsumableSalad);
                case Component.Material.ConsumableType.Granada:
                    return GetFoodPrice(Constants.Food.ConsumableGranada);
                case Component.Material.ConsumableType.GarlicBread:
                    return GetFoodPrice(Constants.Food.ConsumableGarlicBread);
                default:
                    return 0;
            }
        }
        
        #endregion
        
        #region Material

        /// <summary>
        /// The ifs are checked in order and the first match returns. Where a type is priced through
        /// an enum, ExactType is cast to the enum named by Type. An ExactType that is not a listed
        /// value of that enum falls into that enum's default branch and costs 0. A Type that none
        /// of the ifs matches also returns 0.
        /// </summary>
        public static int ComputePrice(this Component.Material.MaterialComponent material)
        {
            if (material.Type == Component.Material.MaterialType.Sauce)
                return ComputePrice((Component.Material.SauceType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Extras)
                return ComputePrice((Component.Material.ExtrasType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Drink)
                return ComputePrice((Component.Material.DrinkType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Meal)
                return ComputePrice((Component.Material.MealType)material.ExactType);
            // A Potato material is charged at the same Fries id that FriesComponent uses for its
            // base, and its ExactType is ignored.
            if (material.Type == Component.Material.MaterialType.Potato)
                return GetFoodPrice(Constants.Food.Fries);
            // Bread, Soup, CakeBase and FriedMushroom materials likewise ignore ExactType and
            // charge one fixed id each.
            if (material.Type == Component.Material.MaterialType.Bread)
                return GetFoodPrice(Constants.Food.Bread);
            if (material.Type == Component.Material.MaterialType.CholoBase)
                return ComputePrice((Component.Material.CholoBase)material.ExactType);
            if (material.Type == Component.Material.MaterialType.PizzaBread)
                return ComputePrice((Component.Material.PizzaType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Consumable)
                return ComputePrice((Component.Material.ConsumableType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Soup)
                return GetFoodPrice(Constants.Food.Soup);
            if (material.Type == Component.Material.MaterialType.CakeBase)
                return GetFoodPrice(Constants.Food.CakeBase);
            if (material.Type == Component.Material.MaterialType.CakeGhaleb)
                return ComputePrice((Component.Material.CakeType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Dressing)
                return ComputePrice((Component.Material.DressingType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Fruit)
                return ComputePrice((Component.Material.FruitType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.Pashmak)
                return ComputePrice((Component.Material.PashmakType)material.ExactType);
            if (material.Type == Component.Material.MaterialType.FriedMushroom)
                return GetFoodPrice(Constants.Food.FriedMushroom);
            if (material.Type == Component.Material.MaterialType.Ajil)
                return ComputePrice((Component.Material.AjilType)material.ExactType);
            return 0;
        }
        
        /// <summary>
        /// The fries base is always charged. Sauces are added only when the list is non-null, each
        /// through the overload that matches the list's element type.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.FriesComponent fries)
        {
            var price = GetFoodPrice(Constants.Food.Fries);
            if (fries.Sauces != null)
                price += fries.Sauces.Sum(ComputePrice);
            return price;
        }
        
        /// <summary>
        /// Priced like fried mushrooms: the flag decides, and an unset flag gives 0 whatever else
        /// the component holds.
        /// </summary>
        public static int ComputePrice(this Component.Material.Compound.SoupComponent soup)
        {
            if (soup.HasSoup)
                return GetFoodPrice(Constants.Food.Soup);
            return 0;
        }
        
        #endregion
        
        #region Tip

        /// <summary>
        /// Written as an extension on int, so any computed price can call it directly, for example
        /// order.ComputePrice().ComputeTip(). The result is a float and is not rounded.
        /// </summary>
        public static float ComputeTip(this int price)
        {
            var stageData = StatHelper.GetPlayerStageData();
            var tipIncrease = stageData.AggregateInteriorStat.TipAmountIncrease;
            // The stage bonus is added to the 0.25 base rate, not multiplied into it. Example:
            // with a bonus of 0.05 and a price of 40, the tip is 0.30 × 40 = 12.
            var tipRate = 0.25f + tipIncrease;
            
            return tipRate * price;
        }
        
        /// <summary>
        /// Reads the stage data again on each call, so a change to interior stats takes effect for
        /// orders already in progress.
        /// </summary>
        public static bool HasTip(this Component.Wave.OrderComponent order)
        {
            var stageData = StatHelper.GetPlayerStageData();
            var tipIncrease = stageData.AggregateInteriorStat.TipTimeIncrease;

            // This is a strict comparison against the order's TipTime plus the stage bonus.
            // Example: with TipTime 10 and a bonus of 2, an elapsed time of 11.9 earns a tip and
            // 12 does not.
            return order.TimeElapsed < order.Data.TipTime + tipIncrease;
        }
        
        #endregion
    }
}
