/*
 * Drives the player bird. Taps arrive through addBurst, the body tilts with its vertical speed,
 * and collisions end the flight according to the minigame's Type. Setting minigame.isFlying to
 * false is what starts the game's finish sequence.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Code.Core.Content.Places.Games.FlappyEgg
{
    public class FlappyBird : MonoBehaviour
    {
        public List<GameObject> rings;    
        
        private int _lives = 5;
        
        public FlappyEggMinigame minigame { get; set; }
        
        public void  addBurst(float f)
        {           
            // The horizontal part pulls the bird back toward local x 0, faster the further it has
            // drifted: at x -0.5 it gets +0.5.
            rigidbody.velocity = new Vector3(-transform.localPosition.x, f, 0);
        }
        
        
        void Update () 
        {
            if(transform.localPosition.x < -2)
            {  
                minigame.isFlying = false;
            }
            if(minigame.isFlying)
            {
                transform.eulerAngles = new Vector3(0, 0, rigidbody.velocity.y*7);
            }   
        }

        void OnCollisionStay(Collision collision)
        {     
            if (collision.collider.gameObject.name == "Floor"){
                // While resting on the floor the bird loses 0.05 of x speed on each contact step,
                // sliding it left toward the x < -2 check.
                rigidbody.velocity = new Vector3(rigidbody.velocity.x-0.05f, rigidbody.velocity.y, 0);
            }
        }
        
        
        void OnCollisionEnter (Collision collision) 
        {            
           if(minigame.Type == FlappyEggMinigame.FlappyBirdType.Wild)
            {
                // Wild allows five hits before the flight ends, Classic ends on the first hit, and
                // FreeStyle matches neither branch.
                _lives--;
                if(_lives <= 0){   
                    minigame.isFlying = false;
                }
            }
            else if(minigame.Type == FlappyEggMinigame.FlappyBirdType.Classic)
            {
                minigame.isFlying = false;
                rigidbody.freezeRotation = true;
                foreach (GameObject ring in rings) {
                    ring.SetActive(true);
                }
                SoundEffects.SoundManager.GetInstance().Play("FlappyCrash");
            }
        }
    }
}
