/*
 * Holds the fixed string ids for foods, equipment, interior items and stages, grouped in nested
 * static classes, plus one lookup that turns a material category and an integer subtype into a
 * food id. GetFoodId is the only logic here: it branches on the MaterialType, casts exactType to
 * that category's own enum, and returns the matching Food constant. The ids are plain strings, so
 * any code that stores or compares them depends on the exact text here and not on the field names,
 * which do not always match the text. No field holds mutable state; every one is static readonly.
 */
using Dralerio.Component.Material;

namespace Dralerio.Utilities
{
    /// <summary>
    /// Only nested classes sit here, so an id is reached through its group, as Constants.Food.Fries
    /// or Constants.Stage.Pizza.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Food ids come in blocks by category, most with a category prefix in the string such as
        /// sauce_, extras_, fruit_, ajil_, drink_ and meal_; the later block mixes unprefixed ids
        /// with base_, cake_, bread_ and consumable_ ones.
        /// </summary>
        public static class Food
        {
            /// <summary>
            /// These are static readonly fields, not const, so they cannot be switch case labels or
            /// default parameter values; compare them with == or string.Equals, which for strings
            /// checks the text.
            /// </summary>
            public static readonly string SauceKetchup = "sauce_ketchup";
            public static readonly string SauceKhardal = "sauce_khardal";
            public static readonly string DressingCream = "dressing_vanillacream";
            public static readonly string DressingChocolate = "dressing_chocolate";
            public static readonly string ExtrasTomato = "extras_tomato";
            public static readonly string ExtrasPickles = "extras_pickles";
            public static readonly string ExtrasLettuce = "extras_lettuce";
            /// <summary>
            /// The id text need not echo the field name: ExtrasNarenj holds "extras_orange", and
            /// only that text is what GetFoodId hands back.
            /// </summary>
            public static readonly string ExtrasNarenj = "extras_orange";
            public static readonly string ExtrasHerbs = "extras_herbs";
            public static readonly string ExtrasOlives = "extras_olives";
            public static readonly string ExtrasPepper = "extras_pepper";
            public static readonly string ExtrasMushroom = "extras_mushroom";
            public static readonly string ExtrasCheese = "extras_cheese";
            public static readonly string ExtrasSausage = "extras_sausage";
            public static readonly string ExtrasSauce = "extras_sauce";

            /// <summary>
            /// Three fruit ids, each reached in GetFoodId through a FruitType case.
            /// </summary>
            public static readonly string FruitToot = "fruit_strawberry";
            public static readonly string FruitKivi = "fruit_kiwi";
            public static readonly string FruitGilas = "fruit_cherry";

            /// <summary>
            /// Three ajil ids, matched in GetFoodId by AjilType Peste, Fandogh and Badoom.
            /// </summary>
            public static readonly string AjilPeste = "ajil_pistachio";
            public static readonly string AjilFandogh = "ajil_hazelnuts";
            public static readonly string AjilBadoom = "ajil_cashew";

            /// <summary>
            /// Drink ids, matched by DrinkType Cola, Doogh and Sprite; DrinkDoogh holds
            /// "drink_ayran".
            /// </summary>
            public static readonly string DrinkCola = "drink_cola";
            public static readonly string DrinkDoogh = "drink_ayran";
            public static readonly string DrinkSprite = "drink_sprite";

            /// <summary>
            /// Six meal ids, one per MealType case in GetFoodId; Koobideh and Barg map to
            /// "meal_groundbeef" and "meal_beef".
            /// </summary>
            public static readonly string MealDralerio = "meal_dralerio";
            public static readonly string MealBurger = "meal_burger";
            public static readonly string MealHotdog = "meal_hotdog";
            public static readonly string MealKoobideh = "meal_groundbeef";
            public static readonly string MealBarg = "meal_beef";
            public static readonly string MealJooj = "meal_jooj";

            /// <summary>
            /// Fries, FriedMushroom, Bread, Soup and CakeBase are returned for their categories
            /// whatever exactType is, since those branches have no switch.
            /// </summary>
            public static readonly string Fries = "fries";
            public static readonly string Soup = "ash";
            /// <summary>
            /// Returned only for PashmakType.Default.
            /// </summary>
            public static readonly string Pashmak = "cottoncandy";
            public static readonly string FriedMushroom = "fried_mushroom";
            public static readonly string Bread = "bread";
            /// <summary>
            /// BaseBread and BaseRice come from the MaterialType.CholoBase branch, which casts
            /// exactType to the CholoBase enum.
            /// </summary>
            public static readonly string BaseBread = "base_bread";
            public static readonly string BaseRice = "base_rice";
            public static readonly string CakeBase = "cake_base";
            /// <summary>
            /// CakeGhaleb and CupcakeGhaleb come from the MaterialType.CakeGhaleb branch, chosen by
            /// CakeType Cake or Cupcake; CakeBase has its own branch.
            /// </summary>
            public static readonly string CakeGhaleb = "cake_mold";
            public static readonly string CupcakeGhaleb = "cupcake_mold";
            /// <summary>
            /// Round and square pizza bread ids, chosen by PizzaType.
            /// </summary>
            public static readonly string PizzaBreadRound = "bread_round";
            public static readonly string PizzaBreadSquare = "bread_square";
            /// <summary>
            /// Consumable ids, picked by the four ConsumableType cases; ConsumableSamosas is the
            /// one whose text lacks the consumable_ prefix.
            /// </summary>
            public static readonly string ConsumableSamosas = "samosas";
            public static readonly string ConsumableSalad = "consumable_salad";
            public static readonly string ConsumableGranada = "consumable_granada";
            public static readonly string ConsumableGarlicBread = "consumable_garlicbread";


            /// <summary>
            /// Returns the Food id for a category and subtype, or null when nothing matches.
            /// exactType is cast straight to the category's enum with no range check, so an int
            /// outside the listed cases, or a category with no branch here, falls through to the
            /// final return null, and callers must handle null. For example, MaterialType.Sauce
            /// with exactType equal to (int)SauceType.Khardal returns "sauce_khardal", while
            /// MaterialType.Potato returns "fries" for any exactType.
            /// </summary>
            public static string GetFoodId(MaterialType materialType, int exactType)
            {
                // The branches are tested in order with else if, so at most one runs; a branch
                // whose switch finds no case leaves the chain and reaches the null return.
                if (materialType == MaterialType.Sauce)
                {
                    switch ((SauceType)exactType)
                    {
                        case SauceType.Ketchup: return SauceKetchup;
                        case SauceType.Khardal: return SauceKhardal;
                    }
                }
                else if (materialType == MaterialType.Extras)
                {
                    // Eleven ExtrasType cases, each returning the extras_ id of the same name;
                    // ExtrasType.Sauce here is distinct from the MaterialType.Sauce branch above.
                    switch ((ExtrasType)exactType)
                    {
                        case ExtrasType.Tomato: return ExtrasTomato;
                        case ExtrasType.Pickles: return ExtrasPickles;
                        case ExtrasType.Lettuce: return ExtrasLettuce;
                        case ExtrasType.Narenj: return ExtrasNarenj;
                        case ExtrasType.Herbs: return ExtrasHerbs;
                        case ExtrasType.Olives: return ExtrasOlives;
                        case ExtrasType.Pepper: return ExtrasPepper;
                        case ExtrasType.Mushroom: return ExtrasMushroom;
                        case ExtrasType.Cheese: return ExtrasCheese;
                        case ExtrasType.Sausage: return ExtrasSausage;
                        case ExtrasType.Sauce: return ExtrasSauce;
                    }
                }
                else if (materialType == MaterialType.Drink)
                {
                    switch ((DrinkType)exactType)
                    {
                        case DrinkType.Cola: return DrinkCola;
                        case DrinkType.Doogh: return DrinkDoogh;
                        case DrinkType.Sprite: return DrinkSprite;
                    }
                }
                else if (materialType == MaterialType.Meal)
                {
                    switch ((MealType)exactType)
                    {
                        case MealType.Dralerio: return MealDralerio;
                        case MealType.Burger: return MealBurger;
                        case MealType.Hotdog: return MealHotdog;
                        case MealType.Koobideh: return MealKoobideh;
                        case MealType.Barg: return MealBarg;
                        case MealType.Jooj: return MealJooj;
                    }
                }
                else if (materialType == MaterialType.Potato)
                {
                    // No subtype switch, so exactType is ignored and the result is always Fries.
                    return Fries;
                }
                else if (materialType == MaterialType.FriedMushroom)
                {
                    return FriedMushroom;
                }
                else if (materialType == MaterialType.Bread)
                {
                    return Bread;
                }
                else if (materialType == MaterialType.CholoBase)
                {
                    // The CholoBase enum shares its name with MaterialType.CholoBase; this cast
                    // uses the enum type.
                    switch ((CholoBase)exactType)
                    {
                        case CholoBase.Bread: return BaseBread;
                        case CholoBase.Rice: return BaseRice;
                    }
                }
                else if (materialType == MaterialType.Consumable)
                {
                    switch ((ConsumableType)exactType)
                    {
                        case ConsumableType.Samosas: return ConsumableSamosas;
                        case ConsumableType.Salad: return ConsumableSalad;
                        case ConsumableType.Granada: return ConsumableGranada;
                        case ConsumableType.GarlicBread: return ConsumableGarlicBread;
                    }
                }
                else if (materialType == MaterialType.Soup)
                {
                    return Soup;
                }
                else if (materialType == MaterialType.CakeBase)
                {
                    return CakeBase;
                }
                else if (materialType == MaterialType.CakeGhaleb)
                {
                    // Cake and Cupcake both come under MaterialType.CakeGhaleb;
                    // MaterialType.CakeBase is a separate branch with no subtype.
                    switch ((CakeType)exactType)
                    {
                        case CakeType.Cake: return CakeGhaleb;
                        case CakeType.Cupcake: return CupcakeGhaleb;
                    }
                }
                else if (materialType == MaterialType.PizzaBread)
                {
                    switch ((PizzaType)exactType)
                    {
                        case PizzaType.Round: return PizzaBreadRound;
                        case PizzaType.Square: return PizzaBreadSquare;
                    }
                }
                else if (materialType == MaterialType.Dressing)
                {
                    switch ((DressingType)exactType)
                    {
                        case DressingType.Cream: return DressingCream;
                        case DressingType.Chocolate: return DressingChocolate;
                    }

                }
                else if (materialType == MaterialType.Fruit)
                {
                    switch ((FruitType)exactType)
                    {
                        case FruitType.Toot: return FruitToot;
                        case FruitType.Kivi: return FruitKivi;
                        case FruitType.Gilas: return FruitGilas;
                    }
                }
                else if (materialType == MaterialType.Pashmak)
                {
                    // Only the Default case exists, so any other PashmakType value returns null.
                    switch ((PashmakType)exactType)
                    {
                        case PashmakType.Default: return Pashmak;
                    }
                }
                else if (materialType == MaterialType.Ajil)
                {
                    switch ((AjilType)exactType)
                    {
                        case AjilType.Peste: return AjilPeste;
                        case AjilType.Fandogh: return AjilFandogh;
                        case AjilType.Badoom: return AjilBadoom;
                    }
                }
                // Reached when the category has no branch or its switch had no matching case.
                return null;
            }
        }

        /// <summary>
        /// Equipment ids, kept apart from Food ids; several values differ from their names, as
        /// CakePlate holding "tray" and Manghal holding "brazier".
        /// </summary>
        public static class Equipment
        {
            public static readonly string DrinkFridge = "drinkfridge";
            public static readonly string FryingPan = "fryingpan";
            public static readonly string DeepFryer = "deepfryer";
            public static readonly string FoodWarmer = "foodwarmer";
            public static readonly string FriesPlate = "friesplate";
            public static readonly string SandwichPlate = "sandwichplate";
            public static readonly string RicePot = "rice_pot";
            public static readonly string SoupPot = "ash_pot";
            public static readonly string Manghal = "brazier";
            public static readonly string Furnace = "furnace";
            public static readonly string Plates = "plates";
            public static readonly string AjilMakerFandogh = "roaster_hazelnuts";
            public static readonly string AjilMakerPeste = "roaster_pistachio";
            public static readonly string AjilMakerBadoom = "roaster_cashew";
            public static readonly string Pashmaker = "cotoncandy_maker";
            public static readonly string Oven = "oven";
            public static readonly string CakePlate = "tray";
            public static readonly string PizzaPlate = "pizza_plate";
        }

        /// <summary>
        /// Interior ids fall into four unlabeled blocks: plain ids, then the block starting with
        /// "plants_kababi", then ids containing _pastry, then ids starting with pizza_.
        /// </summary>
        public static class Interior
        {
            public static readonly string Plants = "plants";
            public static readonly string Tv = "tv";
            public static readonly string Speakers = "speakers";
            public static readonly string Chairs = "chairs";
            public static readonly string Vitrin = "vitrin";
            public static readonly string CeilingFan = "ceilingfan";
            public static readonly string Bird = "bird";
            public static readonly string HandWash = "handwash";
            public static readonly string Poster = "poster";
            public static readonly string SideChair = "sidechair";
            public static readonly string Aquarium = "aquarium";

            public static readonly string PlantsKababi = "plants_kababi";
            public static readonly string Menustand = "menustand";
            /// <summary>
            /// Numbered variants such as Fridge1 and Fridge2 are distinct ids, each with its own
            /// numeric suffix in the text.
            /// </summary>
            public static readonly string Fridge1 = "fridge_1";
            public static readonly string Fridge2 = "fridge_2";
            public static readonly string Furniture1 = "furniture_1";
            public static readonly string Furniture2 = "furniture_2";
            public static readonly string Mosquito = "mosquito";
            public static readonly string Columns = "columns";
            public static readonly string Speaker1 = "speaker_1";
            public static readonly string Speaker2 = "speaker_2";
            public static readonly string Paintngs = "paintngs";

            public static readonly string AjilstandPastry1 = "ajilstand_pastry_1";
            public static readonly string AjilstandPastry2 = "ajilstand_pastry_2";
            public static readonly string AjilstandPastry3 = "ajilstand_pastry_3";
            public static readonly string PlantsPastry1 = "plants_pastry_1";
            public static readonly string FridgePastry1 = "fridge_pastry_1";
            public static readonly string FridgePastry2 = "fridge_pastry_2";
            public static readonly string IsleAndStandPastry = "isle_and_stand_pastry";
            public static readonly string TvPastry = "tv_pastry";
            public static readonly string SpeakerPastry1 = "speaker_pastry_1";
            public static readonly string SpeakerPastry2 = "speaker_pastry_2";
            public static readonly string PosterPastry = "poster_pastry";
            public static readonly string ArcadePastry = "arcade_pastry";
            public static readonly string CouchPastry = "couch_pastry";
            public static readonly string BaloonsPastry = "baloons_pastry";
            
            public static readonly string PizzaChairs1 = "pizza_chairs_1";
            public static readonly string PizzaChairs2 = "pizza_chairs_2";
            public static readonly string PizzaChairs3 = "pizza_chairs_3";
            public static readonly string PizzaPlants1 = "pizza_plants_1";
            public static readonly string PizzaPlants2 = "pizza_plants_2";
            public static readonly string PizzaLamps1 = "pizza_lamps_1";
            public static readonly string PizzaLamps2 = "pizza_lamps_2";
            public static readonly string PizzaClock = "pizza_clock";
            public static readonly string PizzaTv = "pizza_tv";
            public static readonly string PizzaSpeaker1 = "pizza_speaker_1";
            public static readonly string PizzaSpeaker2 = "pizza_speaker_2";
            public static readonly string PizzaPoster = "pizza_poster";
            public static readonly string PizzaDoor = "pizza_door";
            public static readonly string PizzaStatue = "pizza_statue";
        }

        /// <summary>
        /// Stage ids; Dralerioi's text is exactly "dralerioi", so compare against the constant
        /// rather than retyping it.
        /// </summary>
        public static class Stage
        {
            public static readonly string Dralerioi = "dralerioi";
            public static readonly string Kababi = "kababi";
            public static readonly string Pastry = "pastry";
            public static readonly string Pizza = "pizza";
        }
    }
}
