/*
 * Exercises small scene components one at a time: each test launches the game, builds the few
 * objects a component reads, often inactive through Off so fields are set before it wakes, then
 * runs frames or time and checks positions, scales, colours, volumes and labels. Sound switches
 * and volumes are also checked across Relaunch, showing they persist.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Device;
using Game.Code.Core.Content.Places.Album;
using Game.Code.Core.Content.Places.Games;
using Game.Code.Core.Content.Places.Games.Rats;
using Game.Code.Core.Content.Places.Games.Shared;
using Game.Code.Core.Content.Places.Home;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.Controlls.Slider;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Shop;
using Game.Code.Core.UI.UIScripts.Table;
using GaldaLin.Analytics;
using Libs.Extensions;
using SoundEffects;
using UnityEngine;
using Xunit;
using static Example.OpeningScene;
using static Game.Tests.NavigationPrefabs;

namespace Game.Tests
{
	/// <summary>Settings and the small UI pieces and decorations of the scenes.</summary>
	public class UiPiecesTests : GameTest
	{
		/// <summary>An inactive scene object, so its components are set before they wake.</summary>
		private static GameObject Off(string name, GameObject parent = null)
		{
			var go = Node(name, parent);
			go.SetActive(false);
			return go;
		}

		[Fact]
		public void TheSettingsButtonScalesThePanelOpenAndShut()
		{
			Launch();
			var panel = Off("SettingsPanel");
			// The panel starts inactive at zero scale; OnEnableScale grows it when MainSettings
			// switches it on and shrinks it before it goes off.
			var scale = panel.AddComponent<OnEnableScale>();
			panel.transform.localScale = Vector3.zero;
			var button = Node("SettingsButton", null).AddComponent<SimpleButton>();
			// _onEnableScale is private to SimpleButton, so Set fills it by name.
			Set(button, "_onEnableScale", scale);

			button.MainSettings();
			Engine.Run(0.26f);
			Assert.True(panel.activeSelf);
			// At 0.26 seconds the opening is partway, between 0.2 and 0.8, and it reaches full
			// scale by 0.56.
			Assert.InRange(panel.transform.localScale.x, 0.2f, 0.8f);
			Engine.Run(0.3f);
			Assert.Equal(Vector3.one, panel.transform.localScale);
			button.MainSettings();
			Engine.Run(0.6f);
			// A second MainSettings call shrinks the panel back to zero and then deactivates it.
			Assert.False(panel.activeSelf);
			Assert.Equal(Vector3.zero, panel.transform.localScale);
		}

		[Fact]
		public void MusicAndSoundSwitchesFlipPersistAndShowTheirOverlays()
		{
			Launch();
			var settings = SettingsCard();
			Engine.Frame();
			Assert.False(settings.MusicDisable.activeSelf || settings.SoundDisable.activeSelf);
			// Each click flips its switch and, after a frame, shows the overlay that marks it
			// disabled.
			settings.OnMusicButtonClick();
			settings.OnSoundButtonClick();
			Engine.Frame();
			Assert.True(settings.MusicDisable.activeSelf && settings.SoundDisable.activeSelf);

			// After Relaunch both switches come back off, with their overlays shown.
			Relaunch();
			settings = SettingsCard();
			Engine.Frame();
			Assert.False(SoundManager.Instance.musicEnabled || SoundManager.Instance.soundEnabled);
			Assert.True(settings.MusicDisable.activeSelf && settings.SoundDisable.activeSelf);
			settings.OnMusicButtonClick();
			Engine.Frame();
			Assert.False(settings.MusicDisable.activeSelf);
		}

		[Fact]
		public void ASoundSliderSetsItsTagsVolumeFromTheHandleAndPlacesItFromTheStoredOne()
		{
			Launch();
			var go = Off("MusicSlider");
			var slider = go.AddComponent<SoundSlider>();
			// With Ratio 2, the stored Music volume 0.5 places the handle at 0.5 / 2 = 0.25 when
			// the slider is switched on.
			slider.Ratio = 2;
			slider.Tag = Sound.Tag.Music;
			slider.SlidingItem = Node("Handle", go).AddComponent<tk2dUIItem>();
			SoundManager.Instance.SetVolume(Sound.Tag.Music, 0.5f);
			go.SetActive(true);
			Assert.Equal(0.25f, slider.SlidingItem.transform.localPosition.x);

			// Moving the handle to −0.4 sets the Music volume to 0.8 after a frame, while the
			// Effect tag keeps its 1.
			slider.SlidingItem.transform.localPosition = new Vector3(-0.4f, 0, 0);
			Engine.Frame();
			Assert.Equal(0.8f, SoundManager.Instance.GetVolume(Sound.Tag.Music), 4);
			Assert.Equal(1f, SoundManager.Instance.GetVolume(Sound.Tag.Effect));
		}

		[Fact]
		public void SoundOffSilencesEffectsAndLoopsSoundOnPlaysThemAtTheSlidersVolumeAndMusicFollowsItsSwitch()
		{
			Launch();
			// The source whose clip is named Music is found among SoundManager's children; it
			// already plays after Launch.
			var music = SoundManager.Instance.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == "Music");
			Assert.True(music.isPlaying);
			var settings = SettingsCard();
			var go = Off("EffectSlider");
			var slider = go.AddComponent<SoundSlider>();
			slider.Tag = Sound.Tag.Effect;
			// No Ratio is set here, and the handle position 0.3 set below comes out as a played
			// volume of 0.3.
			slider.SlidingItem = Node("Handle", go).AddComponent<tk2dUIItem>();
			go.SetActive(true);
			var water = SoundManager.Instance.GetSound("Water");
			water.isPlaying = true;

			settings.OnSoundButtonClick();
			// Marking the loop as playing again after the switch means it is the Play call made
			// with sound off that stops it.
			water.isPlaying = true;
			// Played is cleared so the empty check covers only the Click made with sound off.
			AudioSource.Played.Clear();
			SoundManager.Instance.Play("Click");
			Assert.Empty(AudioSource.Played);
			Assert.False(water.isPlaying);

			slider.SlidingItem.transform.localPosition = new Vector3(0.3f, 0, 0);
			Engine.Frame();
			settings.OnSoundButtonClick();
			SoundManager.Instance.Play("Click");
			// With sound back on, Click plays once at the slider's 0.3.
			Assert.Equal(new KeyValuePair<string, float>("Click", 0.3f), AudioSource.Played.Single());

			settings.OnMusicButtonClick();
			Assert.False(music.isPlaying);
			settings.OnMusicButtonClick();
			Assert.True(music.isPlaying);
			// The music source takes the Music volume directly.
			SoundManager.Instance.SetVolume(Sound.Tag.Music, 0.5f);
			Assert.Equal(0.5f, music.volume);
		}

		[Fact]
		public void TheBearPlaysItsClickWhenCalledByName()
		{
			Launch();
			// SendMessage calls PlaySound by name, and the Bear plays its BearClick clip.
			Node("Bear", null).AddComponent<Bear>().gameObject.SendMessage("PlaySound");
			Assert.Equal("BearClick", AudioSource.Played.Last().Key);
		}

		[Fact]
		public void HelpAndMoreGamesOpenTheirAddressesAndMainMenuClosesTheCard()
		{
			Launch();
			ContentHandler.Instance.LoadPlace("Home");
			var settings = SettingsCard();
			var button = Node("MoreGames", null).AddComponent<SimpleButton>();
			settings.OnHelpButtonClick();
			button.MainMoreGames();
			// Help opens its address before More Games opens its own; More Games also asks the
			// network config for url_more and logs a ClickOn:MoreGames event.
			Assert.Equal(new[] { "http://games.example/games", "http://www.games.example/" }, Application.OpenedUrls);
			Assert.Contains("url_more", NetworkConfig.Instance.Asked);
			Assert.Contains(AGAnalytics.Asset.Events, e => e.Name == "ClickOn:MoreGames");

			var card = settings.GetComponent<SideCard>();
			// The card is marked open first so the Main Menu button can be seen to close it.
			card.IsOpened = true;
			settings.OnMainMenuButtonClick();
			Assert.False(card.IsOpened);
			Assert.Equal("MainMenu(Clone)", CurrentPlace.name);
		}

		[Fact]
		public void CloudsSpreadDriftRightAndAreReplacedPastTheEdge()
		{
			Launch();
			var sky = Off("Sky");
			var template = Off("Cloud", sky).AddComponent<tk2dSprite>();
			template.Collection = Collection("c0", "c1");
			var system = sky.AddComponent<CloudSystem>();
			Set(system, "_cloudPrefab", template);
			// _maxCloudAmount caps the system at three clouds.
			Set(system, "_maxCloudAmount", 3);
			sky.SetActive(true);
			Engine.Frame();
			// GetComponentsInChildren skips inactive objects, so the inactive template is not
			// counted among the clouds.
			var clouds = sky.transform.GetComponentsInChildren<tk2dSprite>().ToList();
			Assert.Equal(3, clouds.Count);
			// The three clones spread across x within ±2.
			Assert.All(clouds, c => Assert.InRange(c.transform.localPosition.x, -2.01f, 2.01f));
			clouds.ForEach(c => c.transform.localPosition = new Vector3(-1, 0, -1));
			Engine.Run(1f);
			// Clouds drift right at 0.25 per second: from −1 to −0.75 after one second.
			Assert.All(clouds, c => Assert.Equal(-0.75f, c.transform.localPosition.x, 2));

			// x = 2.1 is past the right edge, so that cloud is destroyed and a new one appears
			// near −2, between −2.6 and −1.4.
			clouds[1].transform.localPosition = new Vector3(2.1f, 0, -1);
			Engine.Frame();
			// The second frame lets the deferred Destroy finish, so the old cloud is gone from the
			// hierarchy.
			Engine.Frame();
			var now = sky.transform.GetComponentsInChildren<tk2dSprite>().ToList();
			Assert.True(clouds[1] == null);
			Assert.Equal(3, now.Count);
			Assert.InRange(now.Except(clouds).Single().transform.localPosition.x, -2.6f, -1.4f);
		}

		[Fact]
		public void TheTvBlinksPlayTheStunStarCirclesAndACarouselEntryShrinksOffCentre()
		{
			Launch();
			var tv = Node("TV", null).AddComponent<tk2dTextMesh>();
			tv.gameObject.AddComponent<PlayTV>();
			var star = Node("Star", null).AddComponent<StunStarScript>();
			star.timeOffset = 0.5f;
			var slot = Node("Slot", null);
			slot.transform.position = new Vector3(0.3f, 0, 1);
			slot.AddComponent<SlideScaleunit>();
			// Half a second runs all three components; the checks recompute their formulas from
			// Time.time.
			Engine.Run(0.5f);

			Assert.Equal("PLAY", tv.text);
			// The alpha follows sin(15t) + 1, so it swings between 0 and 2.
			Assert.Equal(Mathf.Sin(Time.time * 15) + 1, tv.color.a, 4);
			var y = Mathf.Sin(Time.time + 1.6f + 0.5f) * 0.055f;
			// The star circles with timeOffset 0.5: x = 0.17·sin(t + 0.5), y = 0.055·sin(t + 2.1),
			// and its scale is |1 − 5y|.
			Assert.Equal(new Vector3(Mathf.Sin(Time.time + 0.5f) * 0.17f, y, 0), star.transform.localPosition);
			Assert.Equal(Mathf.Abs(1 - y * 5), star.transform.localScale.x, 4);
			// A carousel slot 0.3 off centre shrinks to 0.7 and moves from z 1 to 1.03.
			Assert.Equal(0.7f, slot.transform.localScale.x, 4);
			Assert.Equal(1.03f, slot.transform.localPosition.z, 4);
		}

		[Fact]
		public void EyesFollowTheHeldPointerAndTakeTheHealthColour()
		{
			Launch();
			var eye = Node("Eye", null);
			// factor 0.1 limits how far the eye moves toward the held pointer: after three seconds
			// it rests at (0.1, 0).
			eye.AddComponent<FollowCursor>().factor = 0.1f;
			var lid = Node("Lid", null).AddComponent<tk2dClippedSprite>();
			lid.gameObject.AddComponent<Blinkr>();
			var ball = Node("Ball", null).AddComponent<tk2dSprite>();
			ball.gameObject.AddComponent<EyeColorController>();
			Player.CurrentEgg._health = 0;
			Input.SetMouse(new Vector3(1080, 960, 0), true);
			Engine.Run(3f);

			Assert.Equal(0.1f, eye.transform.localPosition.x, 3);
			Assert.Equal(0f, eye.transform.localPosition.y, 3);
			// The lid's clip follows the pointer's world x: clipBottomLeft.y is 1 minus it.
			Assert.Equal(1 - Camera.main.ScreenToWorldPoint(new Vector3(1080, 960, 0)).x, lid.clipBottomLeft.y, 2);
			// Health 0 gives the eyeball the colour (1, 0.5, 0.5).
			Assert.Equal(new Color(1, 0.5f, 0.5f, 1), ball.color);
		}

		[Fact]
		public void AFollowerMovesByItsShareOfTheTargetOnItsFreeAxes()
		{
			Launch();
			var target = Node("Target", null).AddComponent<AGTransform>();
			var go = Off("Follower");
			go.transform.position = new Vector3(1, 2, 0);
			var follower = go.AddComponent<FollowTarget>();
			follower.target = target;
			follower.FreezeY = true;
			go.SetActive(true);
			// The first frame runs with the target at the origin; moving it to (4, 4) then brings
			// x from 1 to 3, and FreezeY keeps y at 2.
			Engine.Frame();
			target.position = new Vector3(4, 4, 0);
			Engine.Frame();
			Assert.Equal(new Vector3(3, 2, 0), go.transform.position);
		}

		[Fact]
		public void TheMemoryLabelShowsMemoryAndFps()
		{
			Launch();
			var label = Node("Memory", null).AddComponent<tk2dTextMesh>();
			label.gameObject.AddComponent<MemoryUsage>()._label = label;
			Engine.Frame();
			// The label shows a whole number after Mem: and fps 50 on a second line.
			Assert.Matches(@"^Mem: \d+\nfps: 50$", label.text);
		}

		[Fact]
		public void TheWebCamShowsTheFrontCameraOnAMeshOrRemovesItself()
		{
			Launch();
			var none = Node("NoCam", null).AddComponent<WebCam>();
			Engine.Frame();
			// Devices are set only after the first WebCam, so that one sees no camera and removes
			// itself in its frame.
			WebCamTexture.devices = new[] { new WebCamDevice("back", false), new WebCamDevice("front", true) };
			var cam = Node("Cam", null).AddComponent<WebCam>();
			Engine.Frame();

			Assert.True(none == null);
			// The second WebCam picks the front-facing device, gets a mesh and plays its texture;
			// destroying the object stops the texture after a frame.
			Assert.NotNull(cam.GetComponent<MeshFilter>().mesh);
			var texture = (WebCamTexture)cam.renderer.material.mainTexture;
			Assert.Equal("front", texture.name);
			Assert.True(texture.isPlaying);
			Object.Destroy(cam.gameObject);
			Engine.Frame();
			Assert.False(texture.isPlaying);
		}

		[Fact]
		public void DraggedStripsArePulledBackIntoTheirBounds()
		{
			Launch();
			var go = Node("Strip", null);
			var limiter = go.AddComponent<DragLimiter>();
			limiter._drag = go.AddComponent<tk2dUIDragItem>();
			limiter.lowerLeftMax = new Vector3(-1, -1, 0);
			limiter.upperRightMax = new Vector3(1, 1, 0);
			// With Smooth off the limiter snaps back within one frame.
			limiter.Smooth = false;
			go.transform.localPosition = new Vector3(2, -2, 5);

			var table = Off("Table");
			var drag = table.AddComponent<tk2dUIDragItem>();
			var tile = Node("Tile", table).AddComponent<tk2dUIItem>();
			table.AddComponent<TableShopSlider>();
			table.transform.localPosition = new Vector3(0.5f, 0, 0);
			// Enabling TableShopSlider resets x from 0.5 to 0 before any frame runs.
			table.SetActive(true);
			Assert.Equal(0f, table.transform.localPosition.x);
			Engine.Frame();
			// The strip at (2, −2, 5) is pulled to the nearest point in bounds, (1, −1, 5),
			// keeping z.
			Assert.Equal(new Vector3(1, -1, 5), go.transform.localPosition);

			table.transform.localPosition = new Vector3(-1.05f, 0, 0);
			Engine.Frame();
			// Past the left limit at −1.05, one frame brings the table back to −1.03.
			Assert.Equal(-1.03f, table.transform.localPosition.x, 4);
			// Pressing a tile turns the table's drag on and releasing it turns it off.
			tile.SimulateDown();
			Assert.True(drag.IsBtnActive);
			tile.SimulateUp();
			Assert.False(drag.IsBtnActive);
		}

		[Fact]
		public void PickersBuildTheirEntriesAndSelectTheNearest()
		{
			Launch();
			var ints = Off("IntSlider");
			var strip = Node("Strip", ints);
			strip.AddComponent<tk2dUIDragItem>();
			var intSlider = ints.AddComponent<IntSlider>();
			Set(intSlider, "_slider", strip.transform);
			Set(intSlider, "intInstance", Label(ints, "Template"));
			intSlider.I = new List<int> { 1, 2, 3, 4, 5 };
			ints.SetActive(true);
			Engine.Run(2f);
			// One label is built per entry, five in all; after two seconds 2 is selected with the
			// strip at x 0.125.
			Assert.Equal(5, strip.transform.childCount);
			Assert.Equal(2, intSlider.SelectedInt);
			Assert.Equal(0.125f, strip.transform.localPosition.x, 3);

			var colors = Off("ColorSlider");
			var colorStrip = Node("Strip", colors);
			colorStrip.AddComponent<tk2dUIDragItem>();
			var colorSlider = colors.AddComponent<ColorSlider>();
			Set(colorSlider, "_slider", colorStrip.transform);
			Set(colorSlider, "colorInstance", Node("Swatch", colors).AddComponent<tk2dSlicedSprite>());
			colors.SetActive(true);
			var items = Items<ColorItem>("C", 0, 0, 0);
			for (int i = 0; i < items.Count; i++)
			{
				// Swatch red values are 0, 0.4 and 0.8.
				items[i].color = new Color(i * 0.4f, 0, 0, 1);
			}
			colorSlider.Colors = items;
			colorSlider.SelectedColor = new Color(0.7f, 0, 0, 1);
			// Red 0.7 is 0.1 from the last swatch and 0.3 from the middle one, so index 2 is
			// chosen.
			Assert.Equal(2, colorSlider._selectedId);
			// Differences of opposite sign add up: (0.4, 0.4, 0) is 0.4 from the middle swatch, 0.8 from the last.
			colorSlider.SelectedColor = new Color(0.4f, 0.4f, 0, 1);
			Assert.Equal(1, colorSlider._selectedId);
		}

		[Fact]
		public void WindowsAndButtonsShowTheirContent()
		{
			Launch();
			var window = Off("EggInfo").AddComponent<EggInfoWindow>();
			window.NameLabel = Label(window.gameObject, "Name");
			window.HatchLabel = Label(window.gameObject, "Hatch");
			window.DifficultyLabel = Label(window.gameObject, "Difficulty");
			window.DescriptionLabel = Label(window.gameObject, "Description");
			var egg = Player.CurrentEgg;
			window.OpenWindow(egg);
			Assert.True(window.gameObject.activeSelf);
			// OpenWindow shows the window and fills its four labels from the egg, with the hatch
			// time formatted by HatchPanel.formatTime.
			Assert.Equal(new[] { egg.ItemName, HatchPanel.formatTime(egg.timeToHatch), egg.difficulty, egg.description },
				new[] { window.NameLabel.text, window.HatchLabel.text, window.DifficultyLabel.text, window.DescriptionLabel.text });

			var tile = Node("Item", null).AddComponent<UIShopItemRepresentation>();
			tile.nameLabel = Label(tile.gameObject, "Name");
			tile.priceLabel = Label(tile.gameObject, "Price");
			tile.displayedObject = Node("Model", tile.gameObject);
			tile.displayedObject.AddComponent<MeshFilter>();
			tile.displayedObject.AddComponent<MeshRenderer>();
			var item = Items<Food>("Apple", 50)[0];
			tile.SetContent(item);
			// SetContent writes the item name and the price with a ® prefix, and gives the model a
			// mesh.
			Assert.Equal((item.ItemName, "®50"), (tile.nameLabel.text, tile.priceLabel.text));
			Assert.NotNull(tile.displayedObject.GetComponent<MeshFilter>().mesh);

			var button = Node("Button", null).AddComponent<Game.Code.Core.UI.Controlls.Buttons.Button>();
			button.EnabledState = Node("On", button.gameObject);
			button.DisabledState = Node("Off", button.gameObject);
			// Disabling the button shows its Off object and hides On.
			button.ButtonEnabled = false;
			Assert.False(button.EnabledState.activeSelf);
			Assert.True(button.DisabledState.activeSelf);

			var panel = Node("Panel", null);
			panel.transform.localScale = new Vector3(1, 1.5f, 1);
			panel.AddComponent<UIPanel>();
			Engine.Frame();
			// A frame later UIPanel has changed the y scale from 1.5 to about 1.275.
			Assert.InRange(panel.transform.localScale.y, 1.27f, 1.28f);
		}
	}
}
