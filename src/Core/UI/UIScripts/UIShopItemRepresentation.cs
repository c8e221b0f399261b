using System;
using UnityEngine;
using Game.Code.Core.Content;
using Game.Code.Core.Content.ShopItems;
using Object = UnityEngine.Object;

namespace Game.Code.Core.UI.UIScripts
{
    /// <summary>
    /// Zobrazuje jméno, cenu a vzhled položky obchodu.
    /// </summary>
    public class UIShopItemRepresentation : MonoBehaviour
    {
        // Jméno
        public tk2dTextMesh nameLabel;
        // Cena
        public tk2dTextMesh priceLabel;

        // Zobrazený model
        public GameObject displayedObject;

        /// <summary>
        /// Nastavení zobrazené položky.
        /// </summary>
        public void SetContent(ShopItem item)
        {
            Texture2D _texture = null;
            string _name = "null";
            string _price = "free";
            // item is already a ShopItem, so this check passes for any non-null argument. A null
            // argument throws at GetType.
            if (typeof (ShopItem).IsAssignableFrom(item.GetType()))
            {
                ShopItem _poItem = item;
                _texture = _poItem.representation;
                _name = _poItem.ItemName;
                // Example: a price of 50 reads "®50".
                _price = "®" + _poItem.price;
            }
            displayedObject.GetComponent<MeshFilter>().mesh = MeshConstructor.GenMeshForTexture(_texture);
            // Reading renderer.material gives this renderer its own material instance, so the
            // texture does not spread to other objects.
            displayedObject.renderer.material.mainTexture = _texture;
            nameLabel.text = _name;
            nameLabel.ForceBuild();
            priceLabel.text = _price;
            priceLabel.ForceBuild();
        }

        void Start()
        {
        
        }

        void Update ()
        {
        }
    }
}
