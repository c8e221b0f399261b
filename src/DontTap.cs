/*
 * Tap-the-black-tile minigame on a 3-column grid. ReportClick scores a tapped black tile and ends
 * the game on a white one. Randomize ends the game if it receives a black tile; otherwise it
 * collects tiles and makes one black in each group of three. Speed rises while playing and drops
 * to 0 on a loss.
 */
using System;
using System.Collections.Generic;
using GaldaLin.Analytics;
using GaldaLin.Analytics.Implementation;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;

[RequireComponent(typeof(Place))]
public class DontTap : Minigame {
    [SerializeField]
    private DontTapTile prefabTile;

    private bool IsPlaying { get; set; }

    private List <DontTapTile> row = new List <DontTapTile>();

    private void Start() {
        prefabTile.gameObject.SetActive (false);
        addon.HasScore = true;

        addon.OnStart += () => {
                             IsPlaying = true;
                             Speed = 2;
                             CreateLine();
                         };
    }

    private void CreateLine() {
        for (int i = 0; i < 3; i++) {
            for (int j = 0; j < 5; j++) {
                // Three columns at x -0.5, 0 and 0.5 and five rows from y 2 upward, 0.9 apart; the
                // middle column starts all black.
                var tile = InstantiateTile (new Vector3 (-0.5f + i*0.5f, 2 + j*0.9f));
                if (i == 1) {
                    tile.GetComponent <DontTapTile>().IsBlack = true;
                }
            }
        }
    }

    private GameObject InstantiateTile(Vector3 localPosition) {
        var tile = Instantiate (prefabTile.gameObject) as GameObject;
        tile.transform.parent        = transform;
        tile.transform.localPosition = localPosition;
        tile.SetActive (true);
        return tile;
    }

    private void FixedUpdate() {
        if (IsPlaying) {
            // Grows by 0.07 per second, so from 2 it reaches the cap of 3 after about 14 seconds.
            // The clamp also holds Speed at 0 after a loss.
            Speed += Time.fixedDeltaTime*0.07f;
        }

        Speed = Mathf.Clamp (Speed, 0, 3f);
    }

    public float Speed { get; set; }

    public void Randomize(DontTapTile dontTapTile) {
        if (dontTapTile.IsBlack) {
            Lose (dontTapTile);
            return;
        }

        row.Add (dontTapTile);

        // Every third tile passed in closes a group: all three turn white, then one random member
        // turns black.
        if (row.Count == 3) {
            foreach (var t in row) {
                t.IsBlack = false;
            }

            row [UnityEngine.Random.Range (0, 3)].IsBlack = true;

            row.Clear();
        }
    }

    internal void ReportClick(DontTapTile dontTapTile) {
        if (dontTapTile.IsBlack) {
            addon.Score++;
            dontTapTile.IsBlack = false;
        } else {
            Lose (dontTapTile);
        }
    }

    private void Lose(DontTapTile dontTapTile) {
        IsPlaying = false;

        Speed = 0;

        var score     = addon.Score;
        var newRecord = false;

        // Integer division, so a score of 23 gives 4 gold and 5 experience.
        var gold = score / 5;
        var exp  = score / 4;

        if (score > HighScore) {
            HighScore = score;
            newRecord = true;
        }

        var _event = new AnalyticsEvent ("Games:DontTap:Score", score);

        AGAnalytics.Asset.PushEvent (_event);

        Dialogue.NotifyPlayerWonMinigame (exp, gold, score, HighScore, newRecord, true);

        // The tile that caused the loss is tinted red.
        var tileSprite = dontTapTile.GetComponent <tk2dSlicedSprite> ();
        tileSprite.color = Color.red;
        tileSprite.ForceBuild ();
    }
}
