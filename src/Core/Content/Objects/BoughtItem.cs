/*
 * Shows one purchased item at a time as a draggable icon that the player feeds to the current egg.
 * Each fixed tick it picks a list by place type (bought food in a Restaurant, bought medicine in a
 * Hospital), wraps pointer into that list, swaps the mesh when the entry changes and rebuilds the
 * amount label only when the count changes. While the icon is held, the egg's mouth opens or
 * closes by distance. Releasing it within 0.5 units of the mouth passes the item to PlayerData to
 * eat or apply.
 */
using System.Linq;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.ShopItems;
using UnityEngine;

namespace Game.Code.Core.Content.Objects {
    public class BoughtItem : MonoBehaviour {
        public MeshFilter        mesh;
        public tk2dTextMesh      amountLabel;
        /// <summary>
        /// Changed through IncreasePointer and DecreasePointer, and wrapped into range by
        /// FitPointer at the start of every fixed tick unless presetPointer is set.
        /// </summary>
        public int               pointer = 0;

        private tk2dUIDragItem   _drag;
        private PlayerData       _data;
        private EmotionController _emo;
        private Vector3          _initialPosition;
        private ShopItem         _item;
        
        [SerializeField]
        private bool             presetPointer = false;
        
        public  GameObject        arrowLeft;
        
        public GameObject        arrowRight;

        /// <summary>
        /// Starts at -1 so that, for an empty slot (0) or any non-negative amount, the first tick
        /// rebuilds the label.
        /// </summary>
        private int              _displayedAmount = -1;

        public ShopItem item {
            get { return _item; }
            set {
                _item = value;
                // A cleared slot keeps its old mesh assigned but does not draw it.
                mesh.renderer.enabled = _item != null;
                if (_item != null) {
                    // The mesh is built only on assignment. FixedUpdate assigns only when the list
                    // entry changes, so this does not run every tick. The previous item's mesh and
                    // material are released first.
                    Destroy (mesh.mesh);
                    Destroy (mesh.renderer.material);
                    mesh.mesh = MeshConstructor.GenMeshForTexture (_item.representation);
                    mesh.renderer.material = MonoSingletonPersistent <MaterialHandler>.GetInstance().defaultMaterial;
                    mesh.renderer.material.mainTexture = _item.representation;
                }
            }
        }

        [UsedImplicitly]
        private void Start() {
            // Caches player data, the drag component and the resting local position; the mouth
            // controller comes from the egg that is current at start.
            _data           = MonoSingleton <PlayerData>.GetInstance();
            _drag           = GetComponent <tk2dUIDragItem>();
            _initialPosition = transform.localPosition;
            _emo = _data.CurrentEgg.GetComponent <EmotionController>();
        }

        [UsedImplicitly]
        private void FixedUpdate() {
            System.Collections.Generic.List<ShopItem> readyItems = null;

            // Wrapping runs first so the index used below is already in range for the chosen list.
            FitPointer();

            if (ContentHandler.Instance.CurrentPlace != null) {
                if (ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.Restaurant && _data != null) {
                    // Used only to count entries for the arrows below.
                    readyItems = _data.BoughtFood.Cast<ShopItem>().ToList();

                    // The lower bound matters for an empty list: FitPointer turns a negative
                    // pointer into Count - 1 = -1, which this check rejects, so the slot stays
                    // empty.
                    if (_data.BoughtFood.Count > pointer && pointer >= 0) {
                        if (_item != _data.BoughtFood[pointer]) {
                            item = _data.BoughtFood[pointer];
                        }

                        if (_displayedAmount != _data.BoughtFood[pointer].amount) {
                            _displayedAmount = _data.BoughtFood[pointer].amount;
                            // An amount of 3 shows 3x, and an amount of 1 shows an empty label.
                            amountLabel.text = _displayedAmount > 1 ? _displayedAmount + "x" : string.Empty;
                            amountLabel.ForceBuild ();
                        }

                    } else {
                        item = null;

                        // For an empty slot the cached amount becomes 0, so the label is cleared
                        // once and not every tick.
                        if (_displayedAmount != 0) {
                            _displayedAmount = 0;
                            amountLabel.text = _displayedAmount > 1 ? _displayedAmount + "x" : string.Empty;
                            amountLabel.ForceBuild ();
                        }
                    }
                }

                if (ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.Hospital && _data != null) {
                    readyItems = _data.BoughtMedicine.Cast<ShopItem>().ToList();

                    if (_data.BoughtMedicine.Count > pointer) {
                        if (_item != _data.BoughtMedicine[pointer]) {
                            item = _data.BoughtMedicine[pointer];
                        }

                        if (_displayedAmount != _data.BoughtMedicine[pointer].Amount) {
                            _displayedAmount = _data.BoughtMedicine[pointer].Amount;
                            amountLabel.text = _displayedAmount > 1 ? _displayedAmount + "x" : string.Empty;
                            amountLabel.ForceBuild ();
                        }

                    } else {
                        item = null;
                        
                        if (_displayedAmount != 0) {
                            _displayedAmount = 0;
                            amountLabel.text = _displayedAmount > 1 ? _displayedAmount + "x" : string.Empty;
                            amountLabel.ForceBuild ();
                        }
                    }
                }
            }

            bool show = false;
            // The arrows show only when there are at least two entries to switch between; outside
            // a Restaurant or Hospital readyItems stays null and they hide.
            if (readyItems != null && readyItems.Count > 1) {
                show = true;
            }

            if (arrowLeft != null) {
                arrowLeft.gameObject.SetActive (show);
            }

            if (arrowRight != null) {
                arrowRight.gameObject.SetActive (show);
            }

            // A released icon snaps back to where Start found it; while it is held, the mouth
            // reacts only for items that ItemShouldBeEaten accepts.
            if (!_drag.IsBtnActive) {
                transform.localPosition = _initialPosition;
            } else if (ItemShouldBeEaten () ){
                // Vector2.Distance drops z, so only the x/y distance counts against the 0.5
                // threshold.
                var distance = Vector2.Distance (transform.position, _data.CurrentEgg.mouthMesh.transform.position);

                if (distance < 0.5f) {
                    _emo.OpenMouth ();
                } else {
                    _emo.CloseMouth ();
                }
            }
        }

        [UsedImplicitly]
        private void DragReleased() {
            if (_item != null && _item is Food) {
                var distance = Vector2.Distance (transform.position, _data.CurrentEgg.mouthMesh.transform.position);

                if (distance < 0.5f) {
                    _data.Eat (_item as Food);
                }
            }

            // Medicine is applied on release whatever its category; the category filter in
            // ItemShouldBeEaten only drives the mouth.
            if (_item is Medicine) {
                var distance = Vector2.Distance (transform.position, _data.CurrentEgg.mouthMesh.transform.position);

                if (distance < 0.5f) {
                    _data.ApplyMedicine (_item as Medicine);
                }
            }
        }

        [UsedImplicitly]
        private void DragStarted() {
        }

        /// <summary>
        /// Wraps pointer at both ends of the current place's list: with 3 items, -1 becomes 2 and 3
        /// becomes 0. In other places, or with no current place, pointer is left as it is.
        /// </summary>
        private void FitPointer() {
            if (presetPointer) {
                return;
            }

            if (ContentHandler.Instance.CurrentPlace != null) {
                if (ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.Restaurant) {
                    if (pointer < 0) {
                        pointer = _data.BoughtFood.Count - 1;
                    }

                    if (pointer > _data.BoughtFood.Count - 1) {
                        pointer = 0;
                    }
                }

                if (ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.Hospital) {
                    if (pointer < 0) {
                        pointer = _data.BoughtMedicine.Count - 1;
                    }

                    if (pointer > _data.BoughtMedicine.Count - 1) {
                        pointer = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Steps the pointer and wraps it at once, so an out-of-range value is not kept between
        /// calls unless presetPointer is set.
        /// </summary>
        public void IncreasePointer() {
            pointer++;
            FitPointer();
        }

        public void DecreasePointer() {
            pointer--;
            FitPointer();
        }

        /// <summary>
        /// Food always qualifies, medicine only in the three listed categories, and an empty slot
        /// never does.
        /// </summary>
        private bool ItemShouldBeEaten() {
            if (item != null) {
                var food = item as Food;

                if (food != null) {
                    return true;
                }

                var medicine = item as Medicine;

                if (medicine != null) {
                    return medicine.category == Medicine.Category.Elixir || medicine.category == Medicine.Category.Elixier || medicine.category == Medicine.Category.Medicine;
                }
            }

            return false;
        }
    }
}
