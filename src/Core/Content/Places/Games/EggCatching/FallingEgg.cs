/*
 * Handles a falling egg's first collision. Hitting the minigame's basket collider scores a catch
 * and lodges the egg in the basket. Hitting anything else whose name does not start with "Fall"
 * reports a miss.
 */
using UnityEngine;
using System.Collections;

namespace Game.Code.Core.Content.Places.Games.EggCatching
{
    public class FallingEgg : MonoBehaviour
    {
        public EggCatchingMinigame minigame;
        
        
        private bool _hasLanded = false;
        
        void OnCollisionEnter(Collision collision)
        {
            // Only the first contact counts, and that includes a contact with a "Fall" object,
            // which reports nothing.
            if(_hasLanded == false){
                _hasLanded = true;
                if(collision.collider == minigame.basket){
                    minigame.ReportCaughtEgg();
                    // Physics is switched off before reparenting so the egg stays at its random
                    // spot in the basket until it is destroyed 5 seconds later.
                    rigidbody.detectCollisions = false;
                    rigidbody.isKinematic = true;
                    StartCoroutine(DestroyIn(5));
                    transform.parent = collision.collider.transform;
                    transform.localPosition = new Vector3(Random.Range(-.3f,.3f),0, Random.Range(.4f,.7f));
                }else if(!collision.collider.name.StartsWith("Fall")){
                    minigame.ReportUncaughtEgg();
                    transform.GetChild(0).renderer.enabled = true;
                    renderer.enabled = false;
                    collider.enabled = false;
                    rigidbody.isKinematic = true;
                }
            }
        }
        
        
        private IEnumerator DestroyIn(float time){
            yield return new WaitForSeconds(time);
            Destroy(this.gameObject);
        }
    }
}
