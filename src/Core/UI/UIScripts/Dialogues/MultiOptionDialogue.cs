/*
 * Builds a dialogue with one stacked button per non-null shop item and acts on the button that is
 * clicked. SelectDifficultyDialogue loads the dialogue prefab and clones its template button for
 * each item. It places each clone lower than the one before and tints later buttons. It then grows
 * the background, hides the template and adds the dialogue to Dialogue.Dialogues. Each clone's
 * click handler passes its index to OnClick. OnClick looks up that index in Items, runs OnAction
 * only for a Minigame item, and closes the dialogue.
 */
using System;
using System.Linq;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.Content.Spawners;
using Game.Code.Core.UI.UIScripts.Spinner;
using Game.Code.Core.UI.UIScripts.Table;
using Game.Code.Core.UI.UIScripts.Table.Items;
using SDL;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Dialogues
{
    public class MultiOptionDialogue : Dialogue
    {
        public tk2dSlicedSprite background;
        public tk2dUIItem prefabButton;

        /// <summary>
        /// Holds only the non-null items, in their original order, so a button's index points at
        /// the item it shows.
        /// </summary>
        private ShopItem[] Items;

        public static MultiOptionDialogue SelectDifficultyDialogue(params ShopItem[] items)
        {
            var dialogue = Prefabs.Load("UI/Dialogues/MultiOptionDialogue").GetComponent<MultiOptionDialogue>();
            dialogue.Items = items.Where(item => item != null).ToArray();
            int count = 0;
            float height = 0.0f;
            foreach (var item in items)
            {
                if (item != null)
                {
                    var button = (GameObject.Instantiate(dialogue.prefabButton.gameObject) as GameObject).GetComponent<tk2dUIItem>();
                    var textlabel = button.transform.GetChild(1).GetComponent<tk2dTextMesh>();
                    var background = button.transform.GetChild(0).GetComponent<tk2dSlicedSprite>();

                    // Each pass gets its own copy of count, so each delegate keeps its own index
                    // instead of the value count ends at.
                    int buttonIndex = count;
                    button.OnClick += delegate
                                      {
                                          dialogue.OnClick(buttonIndex);
                                      };

                    button.transform.parent = dialogue.prefabButton.transform.parent;
                    button.transform.position = dialogue.prefabButton.transform.position;
                    // Each button sits one step lower than the previous one, so the button at
                    // count 2 is two steps below the template.
                    button.transform.localPosition += new Vector3(0, -background.dimensions.y/600f*count, 0);

                    textlabel.text = item.ItemName.ToUpperInvariant();

                    if (count != 0)
                    {
                        // The divisor counts null items too: with three items, the button at count
                        // 1 gets fac 1/3, so red rises by 1/9 and green falls by 1/9.
                        float fac = (float) count/items.Count();

                        background.color = new Color(background.color.r + fac/3f, background.color.g - (fac/3), background.color.b);

                        background.ForceBuild();
                    }

                    height = background.dimensions.y;

                    count ++;
                }
            }

            // The background grows by the height of the last button built, multiplied by the item
            // count including nulls.
            dialogue.background.dimensions += new Vector2(0, height*items.Count());
            dialogue.background.ForceBuild();

            // Hide the template button
            dialogue.prefabButton.gameObject.SetActive(false);

            Dialogue.Dialogues.Add(dialogue);

            return dialogue;
        }

        public void OnClick(int buttonIndex)
        {
            SoundManager.GetInstance().Play("ButtonClick");
            var item = Items[buttonIndex];
            // Items that are not a Minigame do nothing here; the dialogue still closes.
            if (item is Minigame)
            {
                item.OnAction();
            }


            Close();
        }
    }
}
