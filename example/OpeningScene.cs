using System;
using System.Collections.Generic;
using System.Reflection;
using Game.Code.Core;
using Game.Code.Core.AppData;
using Game.Code.Core.AppData.Data;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.UI;
using Game.Code.Core.UI.Controlls;
using Game.Code.Core.UI.Controlls.Slider;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Dialogues;
using Game.Code.Core.UI.UIScripts.Shop;
using SoundEffects;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// What the Unity player would load: the opening scene with its persistent singletons and the
	/// player's egg, and the prefab assets the first run needs, built in code. Prefabs are registered
	/// before their components are added, so that none of them wakes up as a scene object.
	/// </summary>
	public static class OpeningScene
	{
		public static readonly string[] PatternNames = { "none", "dots", "lines2" };
		public static readonly string[] ExtraNames = { "none", "bow", "crown" };
		public static readonly string[] CreatureNames = { "TIMUKO-NAME", "BUBU-NAME", "GRUMPA-NAME" };

		/// <summary>The clips of the SoundManager, named as the game asks for them; placeholders without samples.</summary>
		private static readonly string[] SoundNames =
		{
			"ButtonClick", "Click", "Eat", "LampTurnOnOff", "Yawn", "Sleep", "Bored", "Laugh", "RollTick", "Photo",
			"Cough", "Egg-Hatch", "BearClick", "PexesoScore", "FlappyCrash", "CatchScore", "Victory", "2048Join",
			"TimberHatch", "RatSlapA", "RatSlapB", "RatGone", "FindSadScore", "Water", "Soap"
		};

		private static GameObject _assets;

		/// <summary>
		/// Starts the game on the data folder: a fresh engine and a fresh process state, the prefabs,
		/// then the scene, whose objects wake in the order Unity would load them.
		/// </summary>
		public static void Build(string dataPath)
		{
			Engine.Reset(dataPath);
			ResetProcessState();
			_assets = new GameObject("Field assets");
			_assets.SetActive(false);
			RegisterPrefabs();

			var camera = Node("Main Camera", null);
			camera.SetActive(false);
			var screenShots = camera.AddComponent<ScreenShots>();
			screenShots.activeCamera = camera.AddComponent<Camera>();
			screenShots.flash = Node("Flash", camera).AddComponent<tk2dSlicedSprite>();

			var game = Node("Game", null);
			game.SetActive(false);
			var ui = game.AddComponent<UIController>();
			ui.globalFont = Node("Font", _assets).AddComponent<tk2dFont>();
			ui.globalFont.data = ui.globalFont.gameObject.AddComponent<tk2dFontData>();
			game.AddComponent<GameController>();
			var translation = Node("Translation", game);
			translation.AddComponent<Animation>().AddClip(new AnimationClip(1f), "PlaceTranslation");
			var content = game.AddComponent<ContentHandler>();
			Set(content, "_dataCache", Node("DataCache", game).transform);
			Set(content, "_placeTranslation", translation);
			game.AddComponent<Game.Code.Core.AppData.Tutorial>().objectsDisabledInTutorial = new List<GameObject>();
			var sounds = game.AddComponent<SoundManager>();
			Set(sounds, "_clips", new List<AudioClip>(Array.ConvertAll(SoundNames, n => new AudioClip(n))));
			Set(sounds, "_music", new AudioClip("Music"));
			var colors = game.AddComponent<EggColorConfig>();
			Set(colors, "_eyeColors", Colors("Eye", 0, 0, 150, 300));
			Set(colors, "_skinColors", Colors("Skin", 0, 0, 200, 400));
			Set(colors, "_patternColors", Colors("Pattern", 0, 0, 100));
			Set(colors, "_patternItems", Items<PatternItem>("Pattern", 0, 0, 250));
			Set(colors, "_extraItems", Items<ExtraItem>("Extra", 0, 0, 500));
			Set(game.AddComponent<MaterialHandler>(), "defaultShader", new Shader());
			game.AddComponent<AdSingleton>();
			game.AddComponent<AdMob.AdSpace>();

			var egg = Node("Egg0", null);
			egg.SetActive(false);
			BuildEgg(egg);
			var player = Node("PlayerData", null);
			player.SetActive(false);
			Set(player.AddComponent<PlayerData>(), "_currentEgg", egg.GetComponent<Egg>());

			camera.SetActive(true);
			game.SetActive(true);
			egg.SetActive(true);
			player.SetActive(true);
		}

		/// <summary>
		/// A new launch starts with the game's static state as a new process would have it.
		/// </summary>
		private static void ResetProcessState()
		{
			var data = typeof(ApplicationData);
			data.GetField("_wasInitialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			data.GetField("_applicationExecutions", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
			data.GetField("_reviewsAsked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
			typeof(TimeManagment).GetField("_timeBoost", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1f);
			Dialogue.Dialogues.Clear();
		}

		private static void RegisterPrefabs()
		{
			var mainMenu = Place("MainMenu", Game.Code.Core.Content.Places.Place.PlaceType.MainMenu);
			var play = Node("Play", mainMenu).AddComponent<SimpleButton>();
			Button(play.gameObject, "MainMenuPlay", play.gameObject);

			// The egg sleeps only in a Tank with the light off, so home is a Tank.
			var home = Place("Home", Game.Code.Core.Content.Places.Place.PlaceType.Tank);
			Node("EggPosition", home).AddComponent<PositionForMyEgg>();
			var lightSwitch = Node("LightSwitch", home).AddComponent<LightSwitchScript>();
			lightSwitch.darknessSprite = Node("Dark", home);
			lightSwitch.darknessSprite.SetActive(false);
			lightSwitch.lightSprite = Node("light", home);
			Button(lightSwitch.gameObject, "TurnOnOff", lightSwitch.gameObject);

			BuildEggShop();
			BuildSelectCreatureDialogue();
			for (int id = 0; id < CreatureNames.Length; id++)
			{
				var creature = Prefab("Content/Characters/Creatures/Creature" + id).AddComponent<Creature>();
				Set(creature, "_name", CreatureNames[id]);
				creature.price = new[] { 0, 1500, 12345 }[id];
				creature._reward = 1000 * (id + 1);
				creature.Description = CreatureNames[id].Replace("-NAME", "-DESCRIPTION");
				Set(creature, "_hatchTime", 86400f * (2 + id));
			}
			var egg = Prefab("Content/Characters/Egg/Egg0");
			BuildEgg(egg);
			// The prefab's serialized needs: a full egg.
			var prefabEgg = egg.GetComponent<Egg>();
			prefabEgg._hunger = prefabEgg._fun = prefabEgg._health = 100;

			Prefab("UI/Effects/ContentItemBlock").AddComponent<tk2dSprite>();
			BuildDialogue("AskPlayer", true);
			BuildDialogue("Notify", false);
			// The shop items a save names by asset: the restaurant's and the hospital's.
			RegisterFoods();
			RegisterMedicines();
		}

		/// <summary>
		/// Food0..24: category i % 5, price 10 * i (Food0 is free), hunger buff 5 + i.
		/// </summary>
		private static void RegisterFoods()
		{
			for (int i = 0; i < 25; i++)
			{
				var food = Prefab("Content/ShopItems/Food/Food" + i).AddComponent<Food>();
				Set(food, "_name", "FOOD" + i);
				food.foodCategory = (Food.FoodCategory)(i % 5);
				food.price = 10 * i;
				food.Buff = 5 + i;
			}
		}

		/// <summary>
		/// Medicine0..13: category i % 4 (Medicine, Elixir, Elixier, Vitamin), buff type i % 3 (Health,
		/// Fun, Hunger), price 20 + 10 * i, buff 10 + i.
		/// </summary>
		private static void RegisterMedicines()
		{
			for (int i = 0; i < 14; i++)
			{
				var medicine = Prefab("Content/ShopItems/Medicines/Medicine" + i).AddComponent<Medicine>();
				Set(medicine, "_name", "MEDICINE" + i);
				medicine.category = (Medicine.Category)(i % 4);
				medicine.buffType = (Medicine.BuffType)(i % 3);
				medicine.price = 20 + 10 * i;
				medicine.Buff = 10 + i;
			}
		}

		/// <summary>
		/// The egg with every child and field Egg and EmotionController look up. Its sprites show the
		/// pattern and extra names of the egg shop's items.
		/// </summary>
		public static void BuildEgg(GameObject root)
		{
			var skin = Node("Skin", root).AddComponent<tk2dSprite>();
			var pattern = Node("Pattern", root).AddComponent<tk2dSprite>();
			pattern.Collection = Collection(PatternNames);
			var extra = Node("Extra", root).AddComponent<tk2dSprite>();
			extra.Collection = Collection(ExtraNames);
			var dirt = Node("Dirt", root).AddComponent<tk2dSprite>();
			var emotion = root.AddComponent<EmotionController>();
			var eyeBalls = new List<tk2dSprite>();
			var eyeLids = new List<tk2dClippedSprite>();
			foreach (var side in new[] { "EyeLeft", "EyeRight" })
			{
				var eye = Node(side, root);
				Clips(eye.AddComponent<Animation>(), "Blink", "Bored", "happy", "Idle");
				var ball = Node("Ball", eye);
				eyeBalls.Add(ball.AddComponent<tk2dSprite>());
				Node("SubBall", ball).AddComponent<tk2dSprite>();
				eyeLids.Add(Node("Lid", eye).AddComponent<tk2dClippedSprite>());
			}
			emotion.EyeLeft = root.transform.FindChild("EyeLeft").GetComponent<Animation>();
			emotion.EyeRight = root.transform.FindChild("EyeRight").GetComponent<Animation>();
			emotion.Body = Clips(Node("Body", root).AddComponent<Animation>(), "Idle", "Happy", "Happy2", "HappyOnClick", "Jump", "Kivani", "Bored", "Bored2", "Ill", "Sleep", "SleepTwitch", "SleepTwitch2", "WakeUp", "ShortLaugh");
			emotion.MouthSmile = Mouth(root, "MouthSmile");
			emotion.MouthNeutral = Mouth(root, "MouthNeutral");
			emotion.MouthSad = Mouth(root, "MouthSad");
			emotion.blinkers = eyeLids;
			root.AddComponent<tk2dUIItem>();
			var egg = root.AddComponent<Egg>();
			emotion.Egg = egg;
			Set(egg, "_name", "CLASSIC-EGG");
			Set(egg, "_skin", new List<tk2dSprite> { skin });
			Set(egg, "_pattern", pattern);
			Set(egg, "_extra", extra);
			Set(egg, "_dirtSprite", dirt);
			egg.mouthMesh = Node("MouthMesh", root).AddComponent<MeshFilter>();
			Set(egg, "_eyeLits", eyeLids);
			Set(egg, "_eyeBalls", eyeBalls);
		}

		private static Animation Mouth(GameObject root, string name)
		{
			return Clips(Node(name, root).AddComponent<Animation>(), "Idle", "Idle2", "Idle2-1", "Idle3", "Idle4", "Open", "Close", "Eat");
		}

		/// <summary>
		/// The egg shop with its five editors (shown one at a time, hidden at first), the tabs and the
		/// buy button; the player's egg stands at its EggPosition.
		/// </summary>
		private static void BuildEggShop()
		{
			var root = Prefab("Content/Places/EggShop");
			var shop = root.AddComponent<EggShop>();
			shop.type = Game.Code.Core.Content.Places.Place.PlaceType.EggShop;
			Node("EggPosition", root).AddComponent<PositionForMyEgg>();
			shop.EyeEditor = Editor(root, EggShopEditor.EditorType.Eye, true, false);
			shop.SkinEditor = Editor(root, EggShopEditor.EditorType.Skin, true, false);
			shop.PatternEditor = Editor(root, EggShopEditor.EditorType.Pattern, true, true);
			shop.ExtraEditor = Editor(root, EggShopEditor.EditorType.Extra, false, true);
			shop.MouthEditor = Editor(root, EggShopEditor.EditorType.Mouth, false, false);
			foreach (var tab in new[] { "EyeEditor", "SkinEditor", "PatternEditor", "ExtraEditor", "MouthEditor" })
			{
				Button(Node(tab + "Tab", root), "ClickOn" + tab, root);
			}
			var buy = Node("BuyButton", root);
			shop._buttonBackground = buy.AddComponent<tk2dSlicedSprite>();
			Button(buy, "ClickOnBuy", root);
			Set(shop, "_buttonLabel", Label(buy, "Label"));
			Set(shop, "_priceLabel", Label(buy, "Price"));
		}

		private static EggShopEditor Editor(GameObject shop, EggShopEditor.EditorType type, bool colors, bool sprites)
		{
			var go = Node(type + "Editor", shop);
			go.SetActive(false);
			var editor = go.AddComponent<EggShopEditor>();
			editor.EdtType = type;
			editor.priceLabel = Label(go, "Price");
			if (colors)
			{
				var slider = Node("ColorSlider", go);
				var strip = Node("Strip", slider);
				strip.AddComponent<tk2dUIDragItem>();
				editor.colorSlider = slider.AddComponent<ColorSlider>();
				Set(editor.colorSlider, "_slider", strip.transform);
				var swatch = Node("Swatch", slider);
				swatch.AddComponent<tk2dUIItem>();
				Set(editor.colorSlider, "colorInstance", swatch.AddComponent<tk2dSlicedSprite>());
			}
			if (sprites)
			{
				var names = type == EggShopEditor.EditorType.Pattern ? PatternNames : ExtraNames;
				editor.spriteSlider = SpriteSlider(go, Collection(names));
			}
			return editor;
		}

		public static SpriteSlider SpriteSlider(GameObject parent, tk2dSpriteCollectionData collection)
		{
			var go = Node("SpriteSlider", parent);
			var strip = Node("Strip", go);
			strip.AddComponent<tk2dUIDragItem>();
			var template = Node("Template", go).AddComponent<tk2dSprite>();
			template.Collection = collection;
			var slider = go.AddComponent<SpriteSlider>();
			Set(slider, "_slider", strip.transform);
			Set(slider, "spriteInstance", template);
			return slider;
		}

		/// <summary>
		/// The dialogue script sits two levels below the prefab root, which it destroys to close.
		/// </summary>
		private static void BuildSelectCreatureDialogue()
		{
			var root = Prefab("UI/Dialogues/SelectCreatureDialogue");
			var go = Node("Dialogue", Node("Window", root));
			var buttons = Node("Buttons", go);
			var unlock = Node("Unlock", buttons);
			var done = Node("Done", buttons);
			var slider = SpriteSlider(go, Collection("Creature0", "Creature1", "Creature2"));
			var dialogue = go.AddComponent<SelectCreatureDialogue>();
			dialogue.NameLabel = Label(go, "Name");
			dialogue.DescriptionLabel = Label(go, "Description");
			dialogue.BirthLabel = Label(go, "Birth");
			dialogue.PriceLabel = Label(go, "Price");
			dialogue.RewardLabel = Label(go, "Reward");
			dialogue.ButtonPanel = buttons.transform;
			dialogue.UnlockButton = unlock.AddComponent<tk2dSlicedSprite>();
			dialogue.DoneButton = done.AddComponent<tk2dSlicedSprite>();
			dialogue.SpriteSlider = slider;
			Button(unlock, "UnlockOrBuySelectedCreature", go);
			Button(done, "UnlockOrBuySelectedCreature", go);
			Button(Node("Back", go), "GoBackToMainMenu", go);
		}

		private static void BuildDialogue(string factory, bool question)
		{
			var root = Prefab("UI/Dialogues/" + factory);
			var dialogue = root.AddComponent<Dialogue>();
			Set(dialogue, "_text", Label(root, "Text"));
			Button(Node("Yes", root), question ? "ClickYes" : "ClickNo", root);
			if (question)
			{
				Button(Node("No", root), "ClickNo", root);
			}
		}

		// ---- building blocks, as the inspector would set them ----

		/// <summary>A prefab asset registered under its Resources path, named after its last part.</summary>
		public static GameObject Prefab(string path)
		{
			var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			Resources.Add(path, go);
			return go;
		}

		public static GameObject Place(string name, Place.PlaceType type)
		{
			var root = Prefab("Content/Places/" + name);
			root.AddComponent<Place>().type = type;
			return root;
		}

		public static GameObject Node(string name, GameObject parent)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				go.transform.parent = parent.transform;
			}
			return go;
		}

		/// <summary>An object that exists only to be referenced from fields, out of the scene.</summary>
		public static GameObject FieldAsset(string name)
		{
			return Node(name, _assets);
		}

		public static tk2dTextMesh Label(GameObject parent, string name)
		{
			return Node(name, parent).AddComponent<tk2dTextMesh>();
		}

		/// <summary>A tap on the item sends the method name to target, as the inspector binds it.</summary>
		public static tk2dUIItem Button(GameObject go, string method, GameObject target)
		{
			var item = go.GetComponent<tk2dUIItem>();
			if (item == null)
			{
				item = go.AddComponent<tk2dUIItem>();
			}
			item.sendMessageTarget = target;
			item.SendMessageOnClickMethodName = method;
			return item;
		}

		public static tk2dSpriteCollectionData Collection(params string[] names)
		{
			var collection = FieldAsset("Collection").AddComponent<tk2dSpriteCollectionData>();
			collection.spriteDefinitions = new tk2dSpriteDefinition[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				collection.spriteDefinitions[i] = new tk2dSpriteDefinition { name = names[i] };
			}
			return collection;
		}

		public static Animation Clips(Animation animation, params string[] names)
		{
			foreach (var name in names)
			{
				animation.AddClip(new AnimationClip(1f), name);
			}
			return animation;
		}

		/// <summary>Items named prefix + index (the id), one per price; a price of 0 is free.</summary>
		public static List<T> Items<T>(string prefix, params int[] prices) where T : ShopItem
		{
			var items = new List<T>();
			for (int i = 0; i < prices.Length; i++)
			{
				var item = FieldAsset(prefix + i).AddComponent<T>();
				Set(item, "_name", (prefix + i).ToUpperInvariant());
				item.price = prices[i];
				items.Add(item);
			}
			return items;
		}

		private static List<ColorItem> Colors(string prefix, params int[] prices)
		{
			var items = Items<ColorItem>(prefix + "Color", prices);
			for (int i = 0; i < items.Count; i++)
			{
				items[i].color = new Color(1f - i * 0.25f, 0.5f, i * 0.25f, 1f);
			}
			return items;
		}

		/// <summary>Sets a field, private or inherited, as a prefab's serialized value.</summary>
		public static void Set(object target, string field, object value)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (info != null)
				{
					info.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}
	}
}
