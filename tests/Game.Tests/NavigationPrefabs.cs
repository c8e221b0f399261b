using PlaceType = Game.Code.Core.Content.Places.Place.PlaceType;
using Game.Code.Core.UI;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// Bare places to move to and the scene's side cards (map, settings).
	/// </summary>
	public static class NavigationPrefabs
	{
		/// <summary>
		/// Plain places with their types, a minigame place "Games/Quiz", a Playground without games
		/// and the table shop its games list opens in.
		/// </summary>
		public static void PlainPlaces()
		{
			Place("Restaurant", PlaceType.Restaurant);
			Place("Hospital", PlaceType.Hospital);
			Place("Bathroom", PlaceType.Home);
			Place("Album", PlaceType.Home);
			Place("DebugMenu", PlaceType.DebugMenu);
			Place("Games/Quiz", PlaceType.Minigame);
			Prefab("Content/Places/Playground").AddComponent<Playground>().type = PlaceType.Home;
			TablePrefabs.Register();
		}

		/// <summary>A side card in the scene whose drag item reports to it, with its panel.</summary>
		public static SideCard Card(string name, UITypes type, System.Action<GameObject> extra = null)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<tk2dUIDragItem>().sendMessageTarget = go;
			var card = go.AddComponent<SideCard>();
			card.cardType = type;
			card.panel = Node("Panel", go).AddComponent<UIPanel>();
			if (extra != null)
			{
				extra(go);
			}
			go.SetActive(true);
			return card;
		}

		public static Map MapCard()
		{
			return Card("MapCard", UITypes.MapView, go =>
			{
				var map = go.AddComponent<Map>();
				map._card = go.GetComponent<SideCard>();
				map.map = Node("Map", go).transform;
			}).GetComponent<Map>();
		}

		public static Settings SettingsCard()
		{
			return Card("SettingsCard", UITypes.ContentView, go =>
			{
				var settings = go.AddComponent<Settings>();
				settings.MusicDisable = Node("MusicDisable", go);
				settings.SoundDisable = Node("SoundDisable", go);
			}).GetComponent<Settings>();
		}
	}
}
