/*
 * Runs the restaurant place. Start loads the food prefabs. OpenMenu opens the Restaurant table
 * shop with sliding turned off and the priced foods sorted into five categories.
 */
using System.Collections.Generic;
using Game.Code.Core.Content.ShopItems;
using SDL;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts
{ 
	public class Restaurant : MonoBehaviour {
		List<Food> food = new List<Food>();
		void Start () {
			// Loads the prefabs Food0 through Food24, in index order.
			for (int i = 0; i < 25; i++)
			{
				food.Add(Prefabs.LoadComponentFromPrefab<Food>("Content/ShopItems/Food/Food"+i));
			}
		}
	
	
		public void OpenMenu(){

		SoundManager.GetInstance().Play("ButtonClick");
        var ts = Table.TableShop.OpenTableShop("Restaurant");
        // Sliding is turned off in this shop.
        ts.EnableSliding = false;
        var items = new List<ShopItem>();
        foreach (var foodItem in food)
        {
            // Every category keeps only foods priced above zero. Foods priced at 0, or in none of
            // the five categories, never appear in the menu.
            if (foodItem.foodCategory == Food.FoodCategory.Fruit && foodItem.price > 0)
            {
                items.Add(foodItem);
            }
        }
        ts.AddCategory("Fruits", items);

        items = new List<ShopItem>();
        foreach (var foodItem in food)
        {
            if (foodItem.foodCategory == Food.FoodCategory.Vegetable && foodItem.price > 0)
            {
                items.Add(foodItem);
            }
        }
        ts.AddCategory("Vegetables", items);

        items = new List<ShopItem>();
        foreach (var foodItem in food)
        {
            if (foodItem.foodCategory == Food.FoodCategory.FastFood && foodItem.price > 0)
            {
                items.Add(foodItem);
            }
        }
        ts.AddCategory("Fast food", items);

        items = new List<ShopItem>();
        foreach (var foodItem in food)
        {
            if (foodItem.foodCategory == Food.FoodCategory.Desert && foodItem.price > 0)
            {
                items.Add(foodItem);
            }
        }
        ts.AddCategory("Deserts", items);

        items = new List<ShopItem>();
        foreach (var foodItem in food)
        {
            if (foodItem.foodCategory == Food.FoodCategory.Drink && foodItem.price > 0)
            {
                items.Add(foodItem);
            }
        }
        // Drinks is added last, after Fruits, Vegetables, Fast food and Deserts.
        ts.AddCategory("Drinks", items);
    }
}
}
