using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Places.Home;
using Game.Code.Core.UI.UIScripts;
using UnityEngine;
using static Example.OpeningScene;

namespace Game.Tests
{
	/// <summary>
	/// What the pet's life shows besides the opening scene: the calendar (its hidden panel holds the hatch
	/// countdown, a label and a bar 200 wide) in the Home prefab, and in the scene the four bars (label and a
	/// bar 10 high) and an eye sprite on the player's egg coloured by health. Call after the launch.
	/// </summary>
	public static class PetLifePrefabs
	{
		/// <summary>Returns the bars in PropertyType order: fun, hunger, health, coins.</summary>
		public static UIProperty[] Register()
		{
			var home = (GameObject)Resources.Load("Content/Places/Home");
			var calendar = Node("Calendar", home).AddComponent<Calendar>();
			Button(calendar.gameObject, "OpenCalendar", calendar.gameObject);
			calendar.interf = Node("CalendarPanel", home);
			calendar.interf.SetActive(false);
			var hatch = calendar.interf.AddComponent<HatchPanel>();
			hatch.label = Label(calendar.interf, "TimeToHatch");
			hatch.bar = Node("Bar", calendar.interf).AddComponent<tk2dSlicedSprite>();
			hatch.bar.dimensions = new Vector2(200, 20);

			var bars = new UIProperty[4];
			for (int i = 0; i < bars.Length; i++)
			{
				var go = Node((UIProperty.PropertyType)i + "Bar", null);
				bars[i] = go.AddComponent<UIProperty>();
				bars[i].propertyType = (UIProperty.PropertyType)i;
				bars[i]._label = Label(go, "Label");
				bars[i]._bar = Node("Bar", go).AddComponent<tk2dSlicedSprite>();
				bars[i]._bar.dimensions = new Vector2(1, 10);
			}

			var eye = Node("EyeWhite", PlayerData.Instance.CurrentEgg.gameObject);
			eye.AddComponent<tk2dSprite>();
			eye.AddComponent<EyeColorController>();
			return bars;
		}
	}
}
