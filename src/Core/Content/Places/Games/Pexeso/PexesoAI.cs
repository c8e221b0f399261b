/*
 * Plays the memory game as the computer opponent, polled from FixedUpdate. Every 30 physics steps
 * (10 for the first pass) it adds newly revealed cards to a short memory capped at rememberLast,
 * dropping the oldest. It takes a turn only when the controller reports isAITurn. A turn clicks
 * remembered cards of the same Type as pairs, then tries cards in list order with random chance.
 * All clicks go through clickedOnByAI, which applies the two-reveal limit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Pexeso
{
    public class PexesoAI : MonoBehaviour
    {

        public PexesoController controller;
        private List<PexesoUnit> remembered = new List<PexesoUnit>();
        /// <summary>
        /// Countdown in FixedUpdate calls. It starts at 10, so the first scan comes sooner than
        /// later ones, which reload to 30.
        /// </summary>
        private int updateTimer = 10;
        /// <summary>
        /// Maximum number of revealed cards kept in memory.
        /// </summary>
        public int rememberLast = 4;

        [UsedImplicitly]
        private void FixedUpdate()
        {
            updateTimer--;
            if (updateTimer <= 0)
            {
                updateTimer = 30;
                foreach (PexesoUnit pexeo in controller.Pexesos)
                {
                    if (pexeo.Revealed)
                    {
                        if (!remembered.Contains(pexeo))
                        {
                            remembered.Add(pexeo);
                            // First in, first out: with rememberLast 4, adding a fifth card drops
                            // the one at index 0.
                            if (remembered.Count > rememberLast)
                            {
                                remembered.RemoveAt(0);
                            }
                        }
                    }
                }
                if (controller.isAITurn)
                {
                    doTurn();
                }
            }
        }

        private void doTurn()
        {
            bool random = true;
            foreach (PexesoUnit remember in remembered)
            {
                if (remember != null)
                {
                    foreach (PexesoUnit test in remembered)
                    {
                        if (test != null)
                        {
                            if (test != remember)
                            {
                                // Each matching pair is met in both orders. The second set of
                                // clicks is ignored because clickedOnByAI skips cards that are
                                // already revealed.
                                if (test.Type == remember.Type)
                                {
                                    controller.clickedOnByAI(test);
                                    controller.clickedOnByAI(remember);
                                    Debug.Log("Remembers");
                                }
                            }
                        }
                    }
                }
            }
            if (random)
            {
                foreach (PexesoUnit test in controller.Pexesos)
                {
                    // Integer Random.Range excludes its maximum, so this passes only on Count-1.
                    // Each card then has a 1-in-Count chance, for example 1/8 with 8 cards, and no
                    // card may be clicked at all.
                    if (Random.Range(0, controller.Pexesos.Count) > controller.Pexesos.Count - 2)
                    {
                        controller.clickedOnByAI(test);
                        break;
                    }
                }
            }
        }
    }
}
