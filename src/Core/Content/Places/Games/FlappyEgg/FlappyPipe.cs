/*
 * Moves one pipe to the left and builds its look. Awake gives it a fixed sideways velocity,
 * stretches its sliced sprites by _height, scatters thorn copies along it and swaps box colliders
 * for capsules. The one pipe not yet marked as cloned scores a point and spawns the next pipe or
 * pair once it passes GetClonePosition. Every pipe destroys itself after passing x -2.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Code.Core.Content.Places.Games.FlappyEgg
{
    public class FlappyPipe : MonoBehaviour
    {
        public FlappyEggMinigame minigame;


        private bool _hasBeenCloned = false;
    
        public bool hasBeenCloned { get { return _hasBeenCloned; } set { _hasBeenCloned = value; } }
        
        [SerializeField]private List<tk2dSlicedSprite> heightSprites;
        [SerializeField]private GameObject thorn;
        
        
        private float _height = 2f;
        
        /// <summary>
        /// Awake runs when the object first becomes active. For a clone made from an inactive
        /// source, the _height assigned before SetupPipeClone activates it is therefore the value
        /// used here.
        /// </summary>
        void  Awake () 
        {
            rigidbody.mass = 999;
            // An impulse of 499.5 on a mass of 999 gives a velocity of 0.5 to the left, and the
            // large mass means collisions barely change it.
            rigidbody.AddForce(new Vector3(-499.5f, 0, 0), ForceMode.Impulse);
            
            
            foreach(tk2dSlicedSprite sprite in heightSprites)
            {          
                sprite.dimensions = new Vector2(sprite.dimensions.x, sprite.dimensions.y + _height);
                sprite.ForceBuild();
            }
            
            bool isTopPipe = this.gameObject.name.Contains("Top");
            bool rightSide = false;
            float thornHeight = 0;
            if(thorn != null){
                // The thorn count grows with height: a _height of 150 gives 5 + 3 = 8 thorns,
                // alternating sides and stacked 0.07 apart.
                for(int i = 0; i < 5 + (int)(0.025f * _height); i++){
                    rightSide = !rightSide;                    
                    GameObject clone = (GameObject)Instantiate(thorn);
                    clone.transform.parent = thorn.transform.parent;
                    clone.transform.localPosition = new Vector3((rightSide)? Random.Range(-0.09f, -0.07f) : Random.Range(0.07f, 0.09f), thornHeight, -2f);
                    // Flips the thorn horizontally according to its side, with the rule reversed
                    // for top pipes.
                    clone.transform.localScale = (clone.transform.localPosition.x * ((isTopPipe)? -1 : 1) > 0)? new Vector3(-1,1,1) : new Vector3(1,1,1);
                    clone.transform.rotation = Quaternion.identity;
                    // The tilt range narrows as thorns climb; at local y 0 it is up to 15 degrees
                    // either way.
                    clone.transform.eulerAngles = new Vector3(0, 0, Random.Range(-10 * (1.5f - clone.transform.localPosition.y), 10 * (1.5f - clone.transform.localPosition.y)));
                    thornHeight += 0.07f;
                }
            }
            
            thorn.gameObject.SetActive(false);
            
            foreach(tk2dSlicedSprite sprite in heightSprites)
            {
                if(sprite.GetComponent<BoxCollider>() != null)
                {
                    sprite.gameObject.AddComponent<CapsuleCollider>();
                    sprite.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }
        
        void Update ()
        {
            if(_hasBeenCloned == false)
            {
                if(transform.localPosition.x < GetClonePosition())
                {
                    minigame.AddScore(1);
                    FlappyPipe newPipe = null;
                    if(minigame.Type == FlappyEggMinigame.FlappyBirdType.Classic)
                    {
                        float rand = Random.Range(-275f, 55f);
                        
                        newPipe = ((GameObject)Instantiate(minigame.PrefabBot.gameObject)).GetComponent<FlappyPipe>();
                        
                        // Bottom and top heights always sum to 300 (200*3/4 is 150 in integer
                        // math), so the gap keeps its size while rand moves it; rand -100 gives 50
                        // and 250.
                        newPipe._height = rand + (200*3/4);
                        
                        SetupPipeClone(newPipe);
                        
                        newPipe = ((GameObject)Instantiate(minigame.PrefabTop.gameObject)).GetComponent<FlappyPipe>();
                        
                        newPipe._height = -rand + (200*3/4);
                        newPipe._hasBeenCloned = true;
                        
                        SetupPipeClone(newPipe);
                    }else if(minigame.Type == FlappyEggMinigame.FlappyBirdType.Wild){
                        
                        // Wild spawns a single pipe, a bottom one when the roll is 51 to 99, with
                        // a random height between -300 and 300.
                        if(Random.Range(0, 100) > 50)
                        {
                            newPipe = ((GameObject)Instantiate(minigame.PrefabBot.gameObject)).GetComponent<FlappyPipe>();
                        }else{
                            newPipe = ((GameObject)Instantiate(minigame.PrefabTop.gameObject)).GetComponent<FlappyPipe>();
                        }
                        
                        newPipe._height = Random.Range(-300f,300f);
                        float rotation = Random.Range(-15f * minigame.difficulty, 15f * minigame.difficulty);
                        
                        SetupPipeClone(newPipe);  
                        
                    }
                }
            }
            
            if(transform.localPosition.x < -2)
            {
                Destroy(this.gameObject);
            }
        }
        
        private void SetupPipeClone(FlappyPipe newPipe)
        {
            newPipe.transform.parent = this.transform.parent;
            // Clones start at local x 2 and keep the source's y and z.
            newPipe.transform.localPosition = new Vector3 (2, newPipe.transform.localPosition.y, newPipe.transform.localPosition.z);
            // Marks the spawner, not the clone, so the new unmarked pipe takes over spawning.
            _hasBeenCloned = true;
            newPipe.gameObject.SetActive(true);
        }
        
        private float GetClonePosition()
        {
            if(minigame.Type == FlappyEggMinigame.FlappyBirdType.Classic)
            {
                // In Classic the next pipe spawns once the current one passes this x after
                // starting at 2: difficulty 0 gives 1, which is 1 unit of travel.
                return   1 + (minigame.difficulty/3f);
            }
            else if(minigame.Type == FlappyEggMinigame.FlappyBirdType.Wild){
                return 1.5f;
            }else{
                return 1;
            }
        }
    }
}
