/*
 * Runs the hospital place. Start loads the medicine prefabs. FixedUpdate plays a cough sound at
 * random intervals. OpenMenu opens the Hospital table shop with the medicines split into vitamin,
 * medicine and elixir categories.
 */
using System.Collections.Generic;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.Content.Spawners;
using Game.Code.Core.UI.UIScripts.Table;
using Game.Code.Core.UI.UIScripts.Table.Items;
using SDL;
using SoundEffects;
using UnityEngine;
using Random = UnityEngine.Random;


namespace Game.Code.Core.UI.UIScripts
{
    public class Hospital : MonoBehaviour
    {
        /// <summary>
        /// The first cough plays about one second after the hospital starts.
        /// </summary>
        private float nextCoughSound = 1;
        List<Medicine> medicines = new List<Medicine>();
        void Start()
        {
            // Loads the prefabs Medicine0 through Medicine13, in index order.
            for (int i = 0; i < 14; i++)
            {
                medicines.Add(Prefabs.LoadComponentFromPrefab<Medicine>("Content/ShopItems/Medicines/Medicine" + i));
            }
        }

        void FixedUpdate()
        {
            nextCoughSound -= Time.fixedDeltaTime;
            if (nextCoughSound < 0)
            {
                // The next cough comes a random 10 to 20 seconds later.
                nextCoughSound = Random.Range(10f, 20f);
                SoundManager.GetInstance().Play("Cough");
                Debug.Log("Cough");
            }
        }

        public void OpenMenu()
        {
            SoundManager.GetInstance().Play("ButtonClick");

            var ts = TableShop.OpenTableShop("Hospital");

            var items = new List<ShopItem>();
            foreach (var medicine in medicines)
            {
                // Each category keeps the prefab load order. A medicine whose category is none of
                // the three is left out of the menu.
                if (medicine.category == Medicine.Category.Vitamin)
                {
                    items.Add(medicine);
                }
            }

            ts.AddCategory("Vitamines", items);

            items = new List<ShopItem>();
            foreach (var medicine in medicines)
            {
                if (medicine.category == Medicine.Category.Medicine)
                {
                    items.Add(medicine);
                }
            }

            ts.AddCategory("Medicines", items);

            items = new List<ShopItem>();
            foreach (var medicine in medicines)
            {
                if (medicine.category == Medicine.Category.Elixir)
                {
                    items.Add(medicine);
                }
            }

            ts.AddCategory("Elixirs", items);
        }
    }
}
