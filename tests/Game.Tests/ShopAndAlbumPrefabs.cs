using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Places.Album;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts.Atlas;
using Game.Code.Core.UI.UIScripts.ScreenShots;
using UnityEngine;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// What hatching, the album and photos need beyond the opening scene: the hatched dialogue, the
	/// album place with one entry per creature, the screenshot viewer, the loading overlay and the
	/// HUD's album and photo buttons. Build after the launch.
	/// </summary>
	public static class ShopAndAlbumPrefabs
	{
		public static void Register()
		{
			var hatched = Prefab("UI/Dialogues/EggHasHatchedDialogue");
			var sprite = Node("Sprite0", hatched);
			sprite.SetActive(false);
			sprite.AddComponent<tk2dSprite>().Collection = Collection(CreatureNames);
			sprite.AddComponent<tk2dUIItem>();
			Node("Particle System", hatched).AddComponent<ParticleSystem>();

			// The album's entries point at the creature assets, 2 apart on its slider.
			var album = Prefab("Content/Places/Album");
			var slider = Node("Slider", album);
			var effect = Node("HatchEffect", album);
			effect.SetActive(false);
			for (int id = 0; id < CreatureNames.Length; id++)
			{
				var entry = Node("Creature" + id, slider);
				entry.transform.localPosition = new Vector3(2 * id, 0, 0);
				var creature = ((GameObject)Resources.Load("Content/Characters/Creatures/Creature" + id)).GetComponent<Creature>();
				Set(entry.AddComponent<InAlbumCreature>(), "_serializedCreature", creature);
			}
			var place = album.AddComponent<Album>();
			Set(place, "Slider", slider.transform);
			place.hatchEffect = effect.AddComponent<ParticleSystem>();

			var viewer = Prefab("UI/Dialogues/ScreenShotViewer");
			var display = Node("Display", viewer).AddComponent<ScreenShotDisplay>();
			Set(viewer.AddComponent<ScreenShotViewer>(), "_display", display);

			var loading = Prefab("Singletons/Loading");
			var overlay = Node("Overlay", loading);
			overlay.SetActive(false);
			Set(loading.AddComponent<Loading>(), "_overlay", overlay);
		}

		/// <summary>The HUD's album and photo buttons, scene objects bound to SimpleButton.</summary>
		public static tk2dUIItem AlbumButton()
		{
			var item = CoinShopPrefabs.SimpleButton("OpenAlbum");
			item.gameObject.AddComponent<OpenAlbumButton>();
			return item;
		}

		public static tk2dUIItem PhotoButton()
		{
			var item = CoinShopPrefabs.SimpleButton("TakePhoto");
			item.gameObject.AddComponent<TakePhotoButton>();
			return item;
		}
	}
}
