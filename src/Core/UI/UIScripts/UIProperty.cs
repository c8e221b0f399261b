/*
 * Drives one status readout for fun, hunger, health or currency. Start places it along the bottom
 * of the screen and records its children. Each physics step reads the matching value from
 * PlayerData into value, eases a displayed number toward it and sizes the bar to match. It also
 * moves the currency readout in depth while a shop or the creature selection dialogue is open, and
 * hides the other readouts' children in the egg shop. Without a current egg, only the currency
 * readout updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places;
using Game.Code.Core.UI.UIScripts.Table;
using UnityEngine;
using Game.Code.Core.AppData;
using Game.Code.Core.UI.UIScripts.Dialogues;

namespace Game.Code.Core.UI.UIScripts
{
    /// <summary>
    /// Ovládá zobrazování vlastností (např. health aj... čtverečky)
    /// </summary>
    public class UIProperty : UIObject
    {
        public enum PropertyType
        {
            Fun,
            Hunger,
            Health,
            Currency
        }

        // Zobrazovaný text
        public tk2dTextMesh _label;

        // Zobrazovaný bar
        public tk2dSlicedSprite _bar;

        private float _value = 0;
        public float value
        {
            get { return _value; }
            set
            {
                // Non-currency values are clamped to minValue..maxValue, so with maxValue 100,
                // setting 150 stores 100. Currency keeps the raw value, so 5000 stays 5000.
                if (_value >= minValue && _value <= maxValue)
                {
                    _value = value;
                }
                if (_value < minValue) _value = minValue;
                if (_value > maxValue) _value = maxValue;
                if (propertyType == PropertyType.Currency)
                {
                    _value = value;
                }
            }

        }

        private List<GameObject> children =  new List<GameObject>();

        /// <summary>
        /// postupně měněná hodnota pro plynulé graf. změny
        /// </summary>
        private float _blendedValue = 100f;

        /// <summary>
        /// Replaced in Start by the bar's starting height, which stands for maxValue.
        /// </summary>
        private float _initialBarSize = 10f;

        public float maxValue = 100;
        public float minValue = 0;

        public PropertyType propertyType;

        [UsedImplicitly]
        private void Start()
        {
            if (_bar != null)
                _initialBarSize = _bar.dimensions.y;

            if (_move)
                transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);

            float screenPosition = 0f;

            // Each type takes a fixed horizontal viewport position on the bottom edge: health
            // 0.12, hunger 0.37, fun 0.62, currency 0.87. The previous z is kept.
            switch (propertyType)
            {
                case PropertyType.Health:
                    screenPosition = 0.12f;
                    break;
                case PropertyType.Hunger:
                    screenPosition = 0.37f;
                    break;
                case PropertyType.Fun:
                    screenPosition = 0.62f;
                    break;
                case PropertyType.Currency:
                    screenPosition = 0.87f;
                    break;
            }
            if (_move)
            {
                var z = transform.position.z;
                transform.position = Camera.main.ViewportToWorldPoint(
                    new Vector2(screenPosition, 0f));
                transform.position = new Vector3(transform.position.x, transform.position.y, z);
            }
            // Children are captured once here; ones added later are not shown or hidden by
            // FixedUpdate.
            var childrenCount = transform.childCount;
            for (int i = 0; i < childrenCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child != null)
                {
                    children.Add(child.gameObject);
                }
            }
        }

        [UsedImplicitly]
        private void FixedUpdate()
        {
            float targetValue = 0;
            if (propertyType == PropertyType.Currency)
            {
                // The currency readout goes to z -50 while a shop or the creature selection
                // dialogue exists, and to z 10 otherwise.
                if (TableShop.LastestShop != null || !SelectCreatureDialogue.IsNull)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -50f);
                }
                else
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 10f);
                }
            }

            // Zjistím target hodnotu podle toho jaký UI usebe je.
            if (PlayerData.GetInstance().CurrentEgg == null && propertyType != PropertyType.Currency) return;
            switch (propertyType)
            {

                case PropertyType.Currency:
                    targetValue = PlayerData.GetInstance().Currency;
                    value = targetValue;
                    break;
                case PropertyType.Fun:
                    targetValue = PlayerData.GetInstance().CurrentEgg.fun;
                    value = targetValue;
                    break;
                case PropertyType.Health:
                    targetValue = PlayerData.GetInstance().CurrentEgg.health;
                    value = targetValue;
                    break;
                case PropertyType.Hunger:
                    targetValue = PlayerData.GetInstance().CurrentEgg.hunger;
                    value = targetValue;
                    break;
                default:
                    break;
            }

            // The displayed number only moves while its integer part differs from the value; each
            // step adds 0.33 toward the target plus a tenth of the remaining gap. Example: going
            // from 100 toward 50, the first step gives 100 − 0.33 + (50 − 99.67) / 10 ≈ 94.70.
            if ((int)_blendedValue != (int)_value) // pokud jsem snížil či zvedl o nějaký počet
            {
                _blendedValue += ((targetValue > _blendedValue) ? 0.33f : -0.33f);
                _blendedValue += (_value - _blendedValue) / 10;
                if (_label != null)
                {
                    // Above 99999, the label shows whole thousands of the target directly; for
                    // example, 123456 becomes "123K".
                    if (targetValue > 99999)
                    {
                        _label.text = String.Empty + (int)(targetValue/1000) + "K";

                    }
                    else
                    {
                        _label.text = String.Empty + (int)_blendedValue;
                    }
                }

                // Bar height scales with the displayed value against maxValue, so half of maxValue
                // gives half the starting height; the bar is hidden at 7 or below.
                if (_bar != null)
                    _bar.dimensions = new Vector2(_bar.dimensions.x, _initialBarSize * _blendedValue / maxValue);

                if (_bar != null)
                    _bar.renderer.enabled = _blendedValue > 7;
            }

            // -----
            // genoralizace (potřebuju zobrazit různé UI v závislosti na lokaci)
            if (GameController.IsNull) return;
            if (ContentHandler.Instance.CurrentPlace == null) return;
            // In the egg shop, the non-currency readouts hide their active children; elsewhere
            // they re-show inactive ones. The currency readout never toggles its children.
            if (ContentHandler.Instance.CurrentPlace.type == Place.PlaceType.EggShop)
            {
                if (propertyType == PropertyType.Currency) return;
                foreach (GameObject child in children.Where(item => item.activeSelf))
                {
                    child.SetActive(false);
                }
            }
            else
            {
                if (propertyType == PropertyType.Currency) return;
                foreach (GameObject child in children)
                {
                    if (!child.activeSelf)
                    {
                        child.SetActive(true);
                    }
                }
            }
        }
    }
}
