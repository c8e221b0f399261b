/*
 * Scrolls one tile of the don't-tap game downward at the minigame's speed and reports taps on it
 * to the minigame. Once the tile passes the lower threshold, it moves back up and is passed to
 * Randomize.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSlicedSprite))]
[RequireComponent(typeof(tk2dUIItem))]
public class DontTapTile : MonoBehaviour {	
	private bool _isBlack = false;
	[SerializeField]private DontTap minigame;
	
	public bool IsBlack {
		get{
			return _isBlack;
		}
		set{
			_isBlack = value;
            this.GetComponent<tk2dSlicedSprite>().color = (value) ? Color.black : Color.white;
            this.GetComponent<tk2dSlicedSprite>().ForceBuild();
		}
	}
	
	
	void Start () {
		this.GetComponent<tk2dUIItem>().OnDown += delegate()
        {
            minigame.ReportClick(this);
            SoundEffects.SoundManager.GetInstance().Play("Click");
        };
	}
	
	void Update () {
		this.transform.localPosition -= new Vector3(0, minigame.Speed * Time.deltaTime, 0);
		if(this.transform.localPosition.y < -2.033273f){
			// Moves up by a fixed distance rather than to a fixed spot, so the overshoot past the
			// threshold is kept.
			this.transform.localPosition += new Vector3(0, 4.49f, 0);
			minigame.Randomize(this);
		}
	}
}
