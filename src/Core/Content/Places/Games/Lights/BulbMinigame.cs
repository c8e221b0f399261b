/*
 * Builds and runs the lights puzzle. Start sizes a grid from difficulty, creates the bulbs, links
 * neighbours, grows a random tree of wires out from the source, scrambles each bulb's rotation and
 * places it. Each physics step then clears energy and floods it again from the source. Once every
 * bulb is lit, a 1.25-second countdown leads to a single reward based on tier and solve time, and
 * the fastest time is kept as the high score.
 */
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Places.Games.Lights;
using System;
using System.Collections.Generic;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Lights
{
    public class BulbMinigame : Minigame 
    {
        /// <summary>
        /// Starts far in the future so no reward can fire until completion sets it to 1.25.
        /// </summary>
        private float _unlockDelay = 9999999f;

        public int sourceX;
        public int sourceY;
        public float dimensionRatio = 4f / 3f;
        /// <summary>
        /// x is the column step, y is the extra x shift per row that staggers rows, and z is the
        /// row step.
        /// </summary>
        public Vector3 perLightStep = new Vector3(200f, 145f, 250f);
        public Animation success;
        public Transform container;

        public GameObject exampleObject;
        public GameObject objectToUnlock;

        private int width = -1;
        private int height = -1;
        
        private int[] sourceBulb = new int[] { -1, -1 };
        
        private List<GameObject> MAP;

        private int amountOfBulbsWithPossibility=0;
        private bool _countdownStarted=false;

        private Code.Core.UI.UIScripts.Dialogue _finishDialogue;
        private bool _rewarded;
        
        private float _startTime;


        protected override void Awake()
        {
            base.Awake();
            addon.HasTime = true;
            addon.OnStart += FixedUpdate;
            addon.Started();
        }


        [UsedImplicitly]
        private void Start()
        {

            // The order matters: each step reads what the one before it built, from dimensions to
            // cells, neighbour links, wire path and rotations.
            CalculateDimensions();
            GenerateChildren();
            FinishAllNeightbours();
            CalculatePath();
            Randomize();
            RetransformAll();
            
            // Start time for both the on-screen timer and the reward time.
            this._startTime = Time.realtimeSinceStartup;
        }
        [UsedImplicitly]
        private void FixedUpdate()
        {
            // Energy is rebuilt from scratch each step so that bulbs rotated out of the circuit go
            // dark.
            UnlightAll();
            LightAllConnected();
            _unlockDelay -= Time.fixedDeltaTime;
            if (_unlockDelay <= 0 && _finishDialogue == null && !_rewarded)
            {
                ResetTimer();

                // Tier is difficulty minus 2, and only tiers 1 to 4 change the default rewards of
                // 1 and 1. For example, difficulty 4 is tier 2, and a time of 25 seconds gives 15
                // coins and 20 fun.
                int tier = difficulty - 2;
                int funRewards = 1, coinRewards = 1;

                // Subtracts the 1.25-second countdown and truncates to whole seconds: completion
                // at 26.5 seconds ends the countdown at 27.75, giving 26.
                int timeTaken = (int)(Time.realtimeSinceStartup - _startTime - 1.25f);

                if (tier == 1)
                {
                    coinRewards = 10;
                    if (timeTaken < 10)
                    {
                        funRewards = 30;
                    }
                    else if (timeTaken < 30)
                    {
                        funRewards = 20;
                    }
                    else
                    {
                        funRewards = 10;
                    }
                }

                if (tier == 2)
                {
                    coinRewards = 15;
                    if (timeTaken < 20)
                    {
                        funRewards = 30;
                    }
                    else if (timeTaken < 40)
                    {
                        funRewards = 20;
                    }
                    else
                    {
                        funRewards = 10;
                    }
                }

                if (tier == 3)
                {
                    coinRewards = 20;
                    if (timeTaken < 20)
                    {
                        funRewards = 30;
                    }
                    else if (timeTaken < 40)
                    {
                        funRewards = 20;
                    }
                    else
                    {
                        funRewards = 10;
                    }
                }

                if (tier == 4)
                {
                    coinRewards = 25;
                    if (timeTaken < 60)
                    {
                        funRewards = 30;
                    }
                    else if (timeTaken < 120)
                    {
                        funRewards = 20;
                    }
                    else
                    {
                        funRewards = 10;
                    }
                }

                bool record = false;

                // A lower time is better, and a HighScore of 0 counts as no record yet.
                if (timeTaken < HighScore || HighScore == 0)
                {
                    HighScore = (timeTaken);
                    record = true;
                }

                AnalyticsEvent _event = new AnalyticsEvent("Games:Lights:" + tier + ":Score", timeTaken);
                AGAnalytics.Asset.PushEvent(_event);

                _finishDialogue = Code.Core.UI.UIScripts.Dialogue.NotifyPlayerWonMinigame(coinRewards, funRewards, timeTaken, HighScore, record);
                _rewarded = true;

            }
            // Completion starts the countdown only once. Until then the displayed time keeps
            // running, and after that it stays frozen.
            if (CheckForFinish())
            {
                if (_countdownStarted == false)
                {
                    _countdownStarted = true;
                    _unlockDelay = 1.25f;
                }
            }
            else
            {
                addon.Time = Time.realtimeSinceStartup - this._startTime;
            }





        }
        private bool CheckForFinish()
        {

            // The source is counted because UnlightAll sets its energy from Source.
            int found = 0;

            int target = this.MAP.Count;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Bulb b = GetBulb(i, j);
                    if (b.energy)
                    {
                        found++;
                    }
                }
            }
            if (found == target)
            {
                return true;
            }
            return false;
        }
        private void Randomize()
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    Bulb b = GetBulb(i, j);
                    b.rot += UnityEngine.Random.Range(0, 6);
                    b.UpdateRotation();
                }
            }
        }
        private void UnlightAll()
        {
            foreach (GameObject gb in MAP)
            {
                Bulb b = gb.GetComponent<Bulb>();
                b.energy = b.Source;
            }
        }
        private void LightAllConnected()
        {
            GetSourceBulb().LightNeightbours();
        }


        private void CalculatePath()
        {
            // Marks the source as the first connectable bulb and counts it.
            GetSourceBulb();

            // Sweeps repeatedly until every bulb is connected. Each unwired bulb tries two random
            // sides per sweep, so the number of sweeps depends on chance.
            while (!MapIsReady())
            {


                for (int j = 0; j < width; j++)
                {
                    for (int k = 0; k < height; k++)
                    {
                        if (CheckForPath(j, k))
                        {
                            continue;
                        }
                    }
                }
            }
        }

        private bool CheckForPath(int x, int y)
        {
            Bulb b = GetBulb(x, y);
            for (int i = 0; i < 6; i++)
            {
                // A bulb that already has a wire is finished and is not counted again.
                if (b.wires[i])
                {
                    return true;
                }
            }
            for (int i = 0; i < 2; i++)
            {
                int ptr = UnityEngine.Random.Range(0, 6);

                // A bulb joins only a neighbour already in the tree, so the wires form a tree
                // rooted at the source and every bulb can be reached from it.
                if (b.neightbours[ptr] != null &&
                    b.neightbours[ptr].possibility &&
                    b.connect(ptr))
                {

                    amountOfBulbsWithPossibility++;
                    return true;
                }
            }
            return false;
        }






        private void FinishAllNeightbours()
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    FindNeightbours(i, j);
                }
            }
        }
        /// <summary>
        /// Links three directions per cell: 1 is the next column, 0 the same column in the next
        /// row, and 5 the previous column in the next row. setNeightBours fills in the opposite
        /// sides 4, 3 and 2.
        /// </summary>
        private void FindNeightbours(int x, int y)
        {
            Bulb b = GetBulb(x, y);
            if (x < width - 1)
            {
                b.setNeightBours(GetBulb(x + 1, y), 1);

            }
            if (y < height - 1)
            {
                b.setNeightBours(GetBulb(x, y + 1), 0);

            }
            if (x > 0 && y < height - 1)
            {
                b.setNeightBours(GetBulb(x - 1, y + 1), 5);

            }

        }
        private bool MapIsReady()
        {
            return amountOfBulbsWithPossibility == this.width * this.height;
        }

        public Bulb GetBulb(int x, int y)
        {
            // Cells are stored row by row, so (x, y) sits at y * width + x; with width 3, (1, 2)
            // is index 7.
            return this.MAP[y * width + x].GetComponent<Bulb>();
        }
        public Bulb GetSourceBulb()
        {
            // The first call marks the source cell, and later calls only return it.
            if (!GetBulb(sourceX, sourceY).Source)
            {
                sourceBulb[0] = sourceX;
                sourceBulb[1] = sourceY;
                this.GetBulb(sourceBulb[0], sourceBulb[1]).Source = true;
                this.GetBulb(sourceBulb[0], sourceBulb[1]).possibility = true;
                amountOfBulbsWithPossibility++;

            }

            return this.GetBulb(sourceBulb[0], sourceBulb[1]);
        }
        private void GenerateChildren()
        {
            if (this.width == -1 || this.height == -1)
            {
                throw new InvalidOperationException("Missing dimension data, please make sure you have exectuted the calculateDimensions() function.");
            }
            for (int j = 0; j < this.height; j++)
            {
                for (int i = 0; i < this.width; i++)
                {
                    GameObject o = (GameObject)Instantiate(exampleObject);
                    o.transform.parent = container;

                    o.transform.localScale = Vector3.one;
                    o.transform.position = Vector3.zero;
                    // Each row shifts right by perLightStep.y to stagger the rows; with the
                    // defaults, cell (1, 1) sits at (345, 250).
                    o.transform.localPosition = new Vector3(i * perLightStep.x + j * perLightStep.y, j * perLightStep.z);
                    o.name = "glb[" + i + "," + j + "]";
                    MAP.Add(o);

                }
            }
        }







        private void CalculateDimensions()
        {
            // Difficulty becomes the width, so it must be at least 2.
            if (difficulty <= 1)
            {
                throw new InvalidOperationException("Difficulty cannot be equal or less to one.");
            }


            this.width = difficulty;
            // With the default 4/3 ratio, difficulty 3 gives a 3 by 4 grid of 12 bulbs.
            this.height = (int)(width * dimensionRatio);

            this.MAP = new List<GameObject>();
        }
        /// <summary>
        /// Reparents and places every cell again with the same formula used when it was created.
        /// </summary>
        private void RetransformAll()
        {
            for (int j = 0; j < this.height; j++)
            {
                for (int i = 0; i < this.width; i++)
                {
                    GameObject gb = MAP[j * width + i];
                    gb.transform.parent = container;
                    gb.transform.localPosition = new Vector3(i * perLightStep.x + j * perLightStep.y, j * perLightStep.z);
                }
            }
        }
    }
}
