/*
 * Album slot for one creature. It registers with the current Album, tints its sprite by hatch
 * state, and opens the screenshot viewer when clicked. ExecuteInEditMode makes its callbacks run
 * in the editor as well.
 */
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Currencies;
using Game.Code.Core.Content.Places.Album;
using Game.Code.Core.Content.Places.Bathroom;
using Game.Code.Core.UI.UIScripts.Atlas;
using Independent;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(tk2dSprite))]
[ExecuteInEditMode]
[RequireComponent(typeof(tk2dUIItem))]
public class InAlbumCreature : MonoBehaviour {
    [SerializeField]
    private Creature _serializedCreature;

    private tk2dSprite sprite;

    private tk2dUIItem uiItem;
    
    /// <summary>
    /// Starts true, so the first Update repeats the tint once after Start.
    /// </summary>
    private bool _recreateSprite = true;

    public Creature Creature {
        get { return _serializedCreature; }
    }

    private void Awake() {
        sprite = GetComponent <tk2dSprite>();
        uiItem = GetComponent <tk2dUIItem>();
        uiItem.OnClick += OnClick;
    }

    private void Start () {
        // Registers only if the current place has an Album component; Album.ZoomOn searches this
        // list.
        var album = MonoSingletonPersistent <Game.Code.Core.Content.ContentHandler>.Instance.CurrentPlace.GetComponent <Album> ();
        if (album != null) {
            album.Creatures.Add (this);
        }

        if (Creature != null) {
            // White if the player hatched the creature, black if it is the creature selected to
            // hatch, and fully transparent otherwise.
            sprite.color = Creature.hasBeenHatchedByPlayer() ? Color.white : (MonoSingleton <PlayerData>.Instance.SelectedCreatureToHatch == Creature.getId()) ? Color.black : new Color (0, 0, 0, 0);
            sprite.ForceBuild ();
        }
    }

    private void Update () {
        if (Creature != null) {
            if (_recreateSprite) {
                _recreateSprite = false;
                sprite.color = Creature.hasBeenHatchedByPlayer() ? Color.white : (MonoSingleton <PlayerData>.Instance.SelectedCreatureToHatch == Creature.getId()) ? Color.black : new Color (0,0,0,0);
                sprite.ForceBuild();
            }
        }
    }

    private void OnClick() {
        // Opens the viewer only when the creature has screenshots and the current place is an
        // album.
        if (Creature.AmountOfScreenShots() > 0) {
            var album = MonoSingletonPersistent <Game.Code.Core.Content.ContentHandler>.Instance.CurrentPlace.GetComponent <Album> ();
		
            if (album != null) {
                var viewer = ScreenShotViewer.Open();
                viewer.Creature = Creature;
            }
        }
    }
}
