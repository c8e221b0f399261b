/*
 * Shows heap size and frame rate on a label, refreshed every frame.
 */
using System;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Spawners;
using UnityEngine;
using Object = System.Object;

namespace Game.Code.Core.UI.UIScripts
{
    public  class MemoryUsage : MonoBehaviour
    {
        public  tk2dTextMesh _label;
        // Use this for initialization
        void Start()
        {

        }
    
        // Update is called once per frame
        void Update()
        {
            // GetTotalMemory(true) forces a collection before measuring, on every frame. Frame
            // rate is the reciprocal of the unscaled frame time: 0.02 s gives 50.
            _label.text = "Mem: " + GC.GetTotalMemory(true) + "\nfps: " + (1f/Timer.unscaledDeltaTime);
        }
    }

}
