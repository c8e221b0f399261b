/*
 * Represents one card of the memory game. It stores grid coordinates and a Type taken from the
 * controller's getType in Start. Its Revealed setter swaps the sprite between the face "p"+Type
 * and the back "pexeso". OnClick passes the card to the controller when isMyTurn allows.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Pexeso
{
    public class PexesoUnit : MonoBehaviour
    {
        private int x;
        private int y;
        /// <summary>
        /// -1 until Start assigns a type; getType's duplicate count never matches -1.
        /// </summary>
        private int _type = -1;
        private bool _revealed = false;
        private tk2dSprite _sprite;
        /// <summary>
        /// When true, Revealed changes state without touching the sprite.
        /// </summary>
        public bool hasCheese = false;
        public PexesoController controller;
        public int X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }
        public int Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public int Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public bool Revealed
        {
            get
            {
                return _revealed;
            }
            set
            {
                _revealed = value;
                // Needs Start to have run first, because _sprite is fetched there.
                if (!hasCheese)
                {
                    if (_revealed)
                    {
                        _sprite.SetSprite(_sprite.GetSpriteIdByName("p" + Type));

                    }
                    else
                    {
                        _sprite.SetSprite(_sprite.GetSpriteIdByName("pexeso"));
                    }
                }
            }
        }


        void Start()
        {
            _sprite = gameObject.GetComponent<tk2dSprite>();
            // Types are drawn as each card starts, so getType's limit of two per type counts only
            // cards that started earlier.
            Type = controller.getType();
        }

        public void OnClick()
        {
            Debug.Log("Clicked");
            if (controller.isMyTurn)
            {
                controller.clickedOn(this);
            }
        }


    }
}
