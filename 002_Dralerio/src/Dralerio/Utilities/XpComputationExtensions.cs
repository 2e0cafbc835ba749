/*
 * Computes experience points for orders and their parts by adding up per-portion XP values from
 * the food stats. Order-level methods sum each dish collection, skipping null ones. Dish methods
 * add fixed base portions plus the XP of their parts, and each part's overload is picked by its
 * declared type. Enum overloads map each member to a Constants.Food id and return 0 for any value
 * they do not list. Every nonzero value ends in a GetFoodXp lookup, so the stat data alone decides
 * the numbers.
 */
using System.Linq;

using Dralerio.Component;
using Dralerio.Component.Wave;
using Dralerio.Component.GameData;
using Dralerio.Component.Material;
using Dralerio.Component.Material.Compound;

namespace Dralerio.Utilities
{
	public static class XpComputationExtensions
	{
		/// <summary>
		/// Fetches the stat for a food id afresh on each call and returns its XpPerPortion. Every
		/// overload below goes through this method, so a change to the stat data changes every
		/// total that uses that id.
		/// </summary>
		private static int GetFoodXp(string id)
		{
			FoodStat foodStat = StatHelper.GetFoodStat(id);
			return foodStat.XpPerPortion;
		}

		/// <summary>
		/// Adds the XP of all ten dish collections in the order. A null collection is skipped and
		/// an empty one adds 0, so an order with nothing in it scores 0. For example, two
		/// sandwiches of 10 each plus one drink of 3 gives 23. Enumerable.Sum on ints uses checked
		/// arithmetic, so a single collection whose sum passes int.MaxValue throws
		/// OverflowException.
		/// </summary>
		public static int ComputeXp(this Order order)
		{
			int total = 0;

			if (order.Sandwiches != null)
				total += order.Sandwiches.Sum(s => s.ComputeXp());

			if (order.Choloes != null)
				total += order.Choloes.Sum(c => c.ComputeXp());

			if (order.Cakes != null)
				total += order.Cakes.Sum(c => c.ComputeXp());

			if (order.Pizzas != null)
				total += order.Pizzas.Sum(p => p.ComputeXp());

			if (order.Drinks != null)
				total += order.Drinks.Sum(d => d.ComputeXp());

			if (order.Pashmaks != null)
				total += order.Pashmaks.Sum(p => p.ComputeXp());

			if (order.Ajils != null)
				total += order.Ajils.Sum(a => a.ComputeXp());

			if (order.FriedMushrooms != null)
				total += order.FriedMushrooms.Sum(m => m.ComputeXp());

			if (order.Fries != null)
				total += order.Fries.Sum(f => f.ComputeXp());

			if (order.Soups != null)
				total += order.Soups.Sum(s => s.ComputeXp());

			return total;
		}

		/// <summary>
		/// Handles OrderComponent the same way Order is handled, over the same ten collections and
		/// with the same null skipping. Both forms of an order score alike only while the two
		/// methods list the same collections.
		/// </summary>
		public static int ComputeXp(this OrderComponent order)
		{
			int total = 0;

			if (order.Sandwiches != null)
				total += order.Sandwiches.Sum(s => s.ComputeXp());

			if (order.Choloes != null)
				total += order.Choloes.Sum(c => c.ComputeXp());

			if (order.Cakes != null)
				total += order.Cakes.Sum(c => c.ComputeXp());

			if (order.Pizzas != null)
				total += order.Pizzas.Sum(p => p.ComputeXp());

			if (order.Drinks != null)
				total += order.Drinks.Sum(d => d.ComputeXp());

			if (order.Pashmaks != null)
				total += order.Pashmaks.Sum(p => p.ComputeXp());

			if (order.Ajils != null)
				total += order.Ajils.Sum(a => a.ComputeXp());

			if (order.FriedMushrooms != null)
				total += order.FriedMushrooms.Sum(m => m.ComputeXp());

			if (order.Fries != null)
				total += order.Fries.Sum(f => f.ComputeXp());

			if (order.Soups != null)
				total += order.Soups.Sum(s => s.ComputeXp());

			return total;
		}

		/// <summary>
		/// Every sandwich gets one Bread portion whatever its contents. After that come the meal,
		/// the sauce and each extra. For example, bread 2, meal 5, sauce 1 and two extras of 1 each
		/// gives 10.
		/// </summary>
		public static int ComputeXp(this SandwichComponent sandwich)
		{
			int total = 0;
			total += GetFoodXp(Constants.Food.Bread);
			total += sandwich.Meal.ComputeXp();
			total += sandwich.Sauce.ComputeXp();

			if (sandwich.Extras != null)
				total += sandwich.Extras.Sum(e => e.ComputeXp());

			return total;
		}
        
		/// <summary>
		/// Unlike a sandwich, a cholo adds no fixed bread. Its Base supplies a rice or a bread
		/// portion through the CholoBase mapping, and the meal and any extras are added on top.
		/// </summary>
		public static int ComputeXp(this CholoComponent cholo)
		{
			int total = 0;
			total += cholo.Base.ComputeXp();
			total += cholo.Meal.ComputeXp();

			if (cholo.Extras != null)
				total += cholo.Extras.Sum(e => e.ComputeXp());

			return total;
		}
        
		/// <summary>
		/// The CakeBase portion counts only when HasBase is set. Type and Dressing always add their
		/// mapped values, which are 0 for unlisted members. Each fruit is added on its own, so a
		/// repeated fruit counts once per entry.
		/// </summary>
		public static int ComputeXp(this CakeComponent cake)
		{
			int total = 0;

			if (cake.HasBase)
				total += GetFoodXp(Constants.Food.CakeBase);

			total += cake.Type.ComputeXp();

			total += cake.Dressing.ComputeXp();

			if (cake.Fruits != null)
				total += cake.Fruits.Sum(f => f.ComputeXp());

			return total;
		}
        
		/// <summary>
		/// Type chooses the round or square pizza bread entry. Each extra then adds its own XP, and
		/// repeats count once per entry.
		/// </summary>
		public static int ComputeXp(this PizzaComponent pizza)
		{
			int total = 0;
			total += pizza.Type.ComputeXp();

			if (pizza.Extras != null)
				total += pizza.Extras.Sum(e => e.ComputeXp());

			return total;
		}

		/// <summary>
		/// Maps each listed meal to its food id. A value outside these six returns 0 rather than
		/// throwing, so an added MealType member scores nothing until it gets a case here.
		/// </summary>
		public static int ComputeXp(this MealType mealType)
		{
			switch (mealType)
			{
				case MealType.Burger:
					return GetFoodXp(Constants.Food.MealBurger);
				case MealType.Dralerio:
					return GetFoodXp(Constants.Food.MealDralerio);
				case MealType.Hotdog:
					return GetFoodXp(Constants.Food.MealHotdog);
				case MealType.Koobideh:
					return GetFoodXp(Constants.Food.MealKoobideh);
				case MealType.Barg:
					return GetFoodXp(Constants.Food.MealBarg);
				case MealType.Jooj:
					return GetFoodXp(Constants.Food.MealJooj);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Rice and Bread bases have their own food ids. The Bread base id is separate from the
		/// Constants.Food.Bread id used for sandwiches.
		/// </summary>
		public static int ComputeXp(this CholoBase baseType)
		{
			switch (baseType)
			{
				case CholoBase.Rice:
					return GetFoodXp(Constants.Food.BaseRice);
				case CholoBase.Bread:
					return GetFoodXp(Constants.Food.BaseBread);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Chooses between the Cake and Cupcake entries. Any other value adds 0.
		/// </summary>
		public static int ComputeXp(this CakeType cakeType)
		{
			switch (cakeType)
			{
				case CakeType.Cake:
					return GetFoodXp(Constants.Food.CakeGhaleb);
				case CakeType.Cupcake:
					return GetFoodXp(Constants.Food.CupcakeGhaleb);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Round and Square each read a different pizza bread stat.
		/// </summary>
		public static int ComputeXp(this PizzaType pizzaType)
		{
			switch (pizzaType)
			{
				case PizzaType.Round:
					return GetFoodXp(Constants.Food.PizzaBreadRound);
				case PizzaType.Square:
					return GetFoodXp(Constants.Food.PizzaBreadSquare);
				default:
					return 0;
			}
		}
        
		public static int ComputeXp(this SauceType sauceType)
		{
			switch (sauceType)
			{
				case SauceType.Khardal:
					return GetFoodXp(Constants.Food.SauceKhardal);
				case SauceType.Ketchup:
					return GetFoodXp(Constants.Food.SauceKetchup);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Cream and Chocolate are the only dressings that score. Any other value adds 0.
		/// </summary>
		public static int ComputeXp(this DressingType dressingType)
		{
			switch (dressingType)
			{
				case DressingType.Cream:
					return GetFoodXp(Constants.Food.DressingCream);
				case DressingType.Chocolate:
					return GetFoodXp(Constants.Food.DressingChocolate);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Maps each of the eleven listed extras to its own food id. Any value not listed adds 0.
		/// </summary>
		public static int ComputeXp(this ExtrasType extrasType)
		{
			switch (extrasType)
			{
				case ExtrasType.Lettuce:
					return GetFoodXp(Constants.Food.ExtrasLettuce);
				case ExtrasType.Pickles:
					return GetFoodXp(Constants.Food.ExtrasPickles);
				case ExtrasType.Tomato:
					return GetFoodXp(Constants.Food.ExtrasTomato);
				case ExtrasType.Narenj:
					return GetFoodXp(Constants.Food.ExtrasNarenj);
				case ExtrasType.Herbs:
					return GetFoodXp(Constants.Food.ExtrasHerbs);
				case ExtrasType.Olives:
					return GetFoodXp(Constants.Food.ExtrasOlives);
				case ExtrasType.Pepper:
					return GetFoodXp(Constants.Food.ExtrasPepper);
				case ExtrasType.Mushroom:
					return GetFoodXp(Constants.Food.ExtrasMushroom);
				case ExtrasType.Cheese:
					return GetFoodXp(Constants.Food.ExtrasCheese);
				case ExtrasType.Sausage:
					return GetFoodXp(Constants.Food.ExtrasSausage);
				case ExtrasType.Sauce:
					return GetFoodXp(Constants.Food.ExtrasSauce);
				default:
					return 0;
			}
		}
        
		public static int ComputeXp(this FruitType fruitType)
		{
			switch (fruitType)
			{
				case FruitType.Toot:
					return GetFoodXp(Constants.Food.FruitToot);
				case FruitType.Kivi:
					return GetFoodXp(Constants.Food.FruitKivi);
				case FruitType.Gilas:
					return GetFoodXp(Constants.Food.FruitGilas);
				default:
					return 0;
			}
		}
        
		public static int ComputeXp(this DrinkType drinkType)
		{
			switch (drinkType)
			{
				case DrinkType.Cola:
					return GetFoodXp(Constants.Food.DrinkCola);
				case DrinkType.Doogh:
					return GetFoodXp(Constants.Food.DrinkDoogh);
				case DrinkType.Sprite:
					return GetFoodXp(Constants.Food.DrinkSprite);
				default:
					return 0;
			}
		}
        
		public static int ComputeXp(this AjilType ajilType)
		{
			switch (ajilType)
			{
				case AjilType.Peste:
					return GetFoodXp(Constants.Food.AjilPeste);
				case AjilType.Fandogh:
					return GetFoodXp(Constants.Food.AjilFandogh);
				case AjilType.Badoom:
					return GetFoodXp(Constants.Food.AjilBadoom);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Only the Default member scores. Any other value of this enum adds 0.
		/// </summary>
		public static int ComputeXp(this PashmakType pashmakType)
		{
			switch (pashmakType)
			{
				case PashmakType.Default:
					return GetFoodXp(Constants.Food.Pashmak);
				default:
					return 0;
			}
		}
        
		/// <summary>
		/// Adds one fixed FriedMushroom portion when HasMushroom is set, otherwise 0. There is no
		/// quantity, so a component counts at most one portion.
		/// </summary>
		public static int ComputeXp(this FriedMushromComponent mushroom)
		{
			if (mushroom.HasMushroom)
				return GetFoodXp(Constants.Food.FriedMushroom);
			else
				return 0;
		}
        
		/// <summary>
		/// Consumables can be reached only through the MaterialComponent overload, where Type is
		/// Consumable.
		/// </summary>
		public static int ComputeXp(this ConsumableType consumableType)
		{
			switch (consumableType)
			{
				case ConsumableType.Samosas:
					return GetFoodXp(Constants.Food.ConsumableSamosas);
				case ConsumableType.Salad:
					return GetFoodXp(Constants.Food.ConsumableSalad);
				case ConsumableType.Granada:
					return GetFoodXp(Constants.Food.ConsumableGranada);
				case ConsumableType.GarlicBread:
					return GetFoodXp(Constants.Food.ConsumableGarlicBread);
				default:
					return 0;
			}
		}

		/// <summary>
		/// Looks at Type to decide how to read ExactType, casting it to that category's enum and
		/// reusing the enum overload. If ExactType is not a member that enum lists, the overload's
		/// default returns 0. The Potato, Bread, Soup, CakeBase and FriedMushroom categories ignore
		/// ExactType and use one fixed id each. Note that Potato reads the Fries stat. For example,
		/// Type Extras with ExactType equal to ExtrasType.Cheese returns the cheese XP.
		/// </summary>
		public static int ComputeXp(this MaterialComponent material)
		{
			switch (material.Type)
			{
				case MaterialType.Sauce:
					SauceType sType = (SauceType)material.ExactType;
					return sType.ComputeXp();

				case MaterialType.Extras:
					ExtrasType eType = (ExtrasType)material.ExactType;
					return eType.ComputeXp();
				case MaterialType.Drink:
					DrinkType dType = (DrinkType)material.ExactType;
					return dType.ComputeXp();
				case MaterialType.Meal:
					MealType mType = (MealType)material.ExactType;
					return mType.ComputeXp();
				case MaterialType.Potato:
					return GetFoodXp(Constants.Food.Fries);
				case MaterialType.Bread:
					return GetFoodXp(Constants.Food.Bread);
				case MaterialType.CholoBase:
					CholoBase cbType = (CholoBase)material.ExactType;
					return cbType.ComputeXp();
				case MaterialType.PizzaBread:
					PizzaType pbType = (PizzaType)material.ExactType;
					return pbType.ComputeXp();
				case MaterialType.Consumable:
					ConsumableType cType = (ConsumableType)material.ExactType;
					return cType.ComputeXp();
				case MaterialType.Soup:
					return GetFoodXp(Constants.Food.Soup);
				case MaterialType.CakeBase:
					return GetFoodXp(Constants.Food.CakeBase);
				case MaterialType.CakeGhaleb:
					CakeType gType = (CakeType)material.ExactType;
					return gType.ComputeXp();
				case MaterialType.Dressing:
					DressingType dsType = (DressingType)material.ExactType;
					return dsType.ComputeXp();
				case MaterialType.Fruit:
					FruitType fType = (FruitType)material.ExactType;
					return fType.ComputeXp();
				case MaterialType.Pashmak:
					PashmakType pt = (PashmakType)material.ExactType;
					return pt.ComputeXp();
				case MaterialType.FriedMushroom:
					return GetFoodXp(Constants.Food.FriedMushroom);
				case MaterialType.Ajil:
					AjilType atype = (AjilType)material.ExactType;
					return atype.ComputeXp();
				default:
					return 0;
			}
		}

		/// <summary>
		/// The Fries portion always counts, even when there are no sauces. Each sauce entry then
		/// adds its own XP, so fries 4 with two sauces of 1 gives 6.
		/// </summary>
		public static int ComputeXp(this FriesComponent fries)
		{
			int total = GetFoodXp(Constants.Food.Fries);
			if (fries.Sauces != null)
				total += fries.Sauces.Sum(s => s.ComputeXp());
			return total;
		}

		/// <summary>
		/// Like fried mushrooms, HasSoup adds exactly one Soup portion or nothing at all.
		/// </summary>
		public static int ComputeXp(this SoupComponent soup)
		{

			if (soup.HasSoup)
				return GetFoodXp(Constants.Food.Soup);
			else
				return 0;
		}
	}
}
