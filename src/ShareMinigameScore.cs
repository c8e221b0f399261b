/*
 * Posts the last minigame's score to a Facebook feed; the object hides itself where Facebook is
 * not supported.
 */
using GaldaLin.SocialNetworks;
using UnityEngine;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI.UIScripts;
using GaldaLin;

public class ShareMinigameScore : MonoBehaviour
{
	public tk2dTextMesh TextMesh;

	// Use this for initialization
	private void Start ()
	{
		this.gameObject.SetActive(AGSocial.Asset.IsFBSupported);
	}

	private void ShareFB ()
	{
		// Reads the score back from the label after removing the plus sign, so "+120" gives 120;
		// any other non-numeric text makes int.Parse throw.
		int score = int.Parse (TextMesh.text.Replace ("+", string.Empty));

		AGSocial.Instance.FBFeed (
			MonoSingletonPersistent<Localization>.Instance.GetValue ("FACEBOOK-SHARE-SCORE-LINK"), 
			MonoSingletonPersistent<Localization>.Instance.GetValue (Minigame.lastActivatedMinigame.ItemName) + " - Eggies",
			"Score: " + score,
			MonoSingletonPersistent<Localization>.Instance.GetValue ("FACEBOOK-SHARE-SCORE-DESCTIPTION"),
			"http://www.studio.example/wp-content/uploads/2014/05/1-290x290.png");
	}
}
