/*
 * Simulates the shop-bought egg the player is raising. Hunger, fun and health decay with time
 * lived, sleep time gives back half of that loss, and dirt builds up. Only the egg that PlayerData
 * reports as current ages, gets dirty and hatches; any other egg reads zero time lived. Sleep
 * time, time at zero health and the egg's key are kept in PlayerPrefs, so Start,
 * OnApplicationPause and OnApplicationQuit can carry elapsed time across pauses and restarts. When
 * time lived passes the hatch time, Update asks PlayerData to hatch the egg. Before pausing or
 * quitting, the egg schedules local notifications for when each stat will cross its thresholds.
 */
using System;
using System.Collections.Generic;
using GaldaLin;
using GaldaLin.Notifications;
using GaldaLin.Notifications.Interfaces;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.ShopItems;
using Independent;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.Content.Characters
{
	public class Egg : ShopItem
	{
		/// <summary>
		/// Share of the per-hour loss that sleep time gives back in the hunger and fun getters, so
		/// a sleeping egg loses stats at half rate; the notification times use the same 0.5.
		/// </summary>
		private const float SLEEP_RATIO = 0.5f;

		/// <summary>
		/// Dirt added per second of real time, both in Update and for offline time in Start: about
		/// 2.08 per hour, so dirt goes from 0 to 100 in roughly 48 hours.
		/// </summary>
		private const float DirtFactor = 0.0005778f;

		[SerializeField]
		private List<tk2dSprite> _skin;

		[SerializeField]
		private tk2dSprite _pattern;

		


		public int _patternColor;

		[SerializeField]
		private tk2dSprite _extra;

		[SerializeField]
		private tk2dSprite _dirtSprite;

		[SerializeField]
		private List<tk2dClippedSprite> _eyeLits;

		[SerializeField]
        public int _skinColor;

		[SerializeField]
		private List<tk2dSprite> _eyeBalls;

		[SerializeField]
		public int _eyeBallColor;

		

		public string difficulty = "Missing egg difficulty.";

		public string description = "Missing egg desctiption.";

		public int _extraId;

		/// <summary>
		/// Empty means no key yet; the hashCode getter then generates one.
		/// </summary>
		private string _hashCode = string.Empty;

		/// <summary>
		/// Default per-hour loss for each stat, editable in the inspector.
		/// </summary>
		[SerializeField]
		private float _hungerLosePerHour = 8f, _funLosePerHour = 12f, _healthLosePerHour = 6f;

		/// <summary>
		/// Running score adjustments: the hunger and fun getters lower _negativeScore when a stat
		/// falls below -10, and health adds a sixth of it; PositiveScore grows when a stat goes
		/// over 100.
		/// </summary>
		private float _positiveScore, _negativeScore;

		/// <summary>
		/// Creature id from PlayerData; Update treats -1 as no creature chosen and otherwise loads
		/// the prefab Creature&lt;id&gt;.
		/// </summary>
		private int _creatureToHatch
		{
			get
			{
				return PlayerData.GetInstance().SelectedCreatureToHatch;
			}
		}

		/// <summary>
		/// True in a tank with the light off; GetNotifications uses it to halve the loss rates when
		/// estimating fire times.
		/// </summary>
		public bool IsSeeping
		{
			get
			{
                if (ContentHandler.Instance.CurrentPlace.type == Game.Code.Core.Content.Places.Place.PlaceType.Tank && !ContentHandler.Instance.CurrentPlace.lightOn)
				{
					return true;
				}

				return false;
			}
		}

		public float HungerLosePerHour
		{
			get
			{
				return _hungerLosePerHour;
			}

			set
			{
				_hungerLosePerHour = value;
			}
		}

		public float FunLosePerHour
		{
			get
			{
				return _funLosePerHour;
			}

			set
			{
				_funLosePerHour = value;
			}
		}

		public float HealthLosePerHour
		{
			get
			{
				return _healthLosePerHour;
			}

			set
			{
				_healthLosePerHour = value;
			}
		}
		public int _patternId { get; set; }
		public bool appearanceUpdate { get { return _appearanceReload; } set { _appearanceReload = value;} }
		public float PositiveScore { get { return _positiveScore; } set { _positiveScore = value;} }
		public float NegativeScore { get { return _negativeScore; } set { _negativeScore = value;} }
		/// <summary>
		/// Prefix for every PlayerPrefs key of this egg. When empty, it is generated as a new GUID
		/// on first read, so set it before reading timeSlept, WentSleepAt or timeHealthWasZero;
		/// values they have already cached under an earlier key are not reloaded.
		/// </summary>
		public string hashCode {get {
			if (_hashCode == string.Empty){
				_hashCode = Guid.NewGuid().ToString();
			}
			return _hashCode; } set {
				_hashCode = value;
			} }

		[SerializeField]
		public MeshFilter skinMesh, mouthMesh, eyesMesh;

		private bool _appearanceReload;

		private bool hatched;

		public float boughtAtTime
		{
			get
			{
				return _boughtAtTime;
			}

			set
			{
				_boughtAtTime = value;
			}
		}

		/// <summary>
		/// Seconds since purchase plus TimeManagment.TimeBoost, but only for the current egg; every
		/// other egg reads 0, so its stats do not decay.
		/// </summary>
		public float timeLived
		{
			get
			{
				if (this == PlayerData.GetInstance().CurrentEgg)
				{
					return TimeManagment.GetSystemTime() - _boughtAtTime + TimeManagment.TimeBoost;
				}

				return 0;
			}
		}

		/// <summary>
		/// -1 means not yet loaded from PlayerPrefs. Time spent at zero health is added to
		/// timeToHatch, so neglect delays hatching; every set is written straight to PlayerPrefs.
		/// </summary>
		public float timeHealthWasZero
		{
			get
			{
				if (_timeHealthWasZero == -1)
				{
					_timeHealthWasZero = PlayerPrefs.GetFloat(hashCode + "TimeHealthWasZero");
				}

				return _timeHealthWasZero;
			}

			set
			{
				_timeHealthWasZero = value;
				PlayerPrefs.SetFloat(hashCode + "TimeHealthWasZero", value);
			}
		}

		/// <summary>
		/// Real time when the egg went to sleep before a pause or quit, or 0 when it was awake.
		/// Reading 0 returns the current time, so now minus WentSleepAt gives 0 sleep. Setting also
		/// stores the wasSleeping flag that Start and OnApplicationPause check: 1 for a positive
		/// time, otherwise 0.
		/// </summary>
		public float WentSleepAt
		{
			get
			{
				if (_wentSleepAt == -1)
				{
					_wentSleepAt = PlayerPrefs.GetFloat(hashCode + "WentSleep");
					PlayerPrefs.Save();
				}

				if (_wentSleepAt == 0)
				{
					return TimeManagment.GetSystemTime();
				}

				return _wentSleepAt;
			}

			set
			{
				_wentSleepAt = value;
				PlayerPrefs.SetFloat(hashCode + "WentSleep", value);
				if (value > 0)
				{
					PlayerPrefs.SetInt(hashCode + "wasSleeping", 1);
				}
				else
				{
					PlayerPrefs.SetInt(hashCode + "wasSleeping", 0);
				}
			}
		}

		/// <summary>
		/// Total seconds slept, reloaded from PlayerPrefs while the cache holds a negative value;
		/// each set writes through, which FixedUpdate does every fixed step while sleeping.
		/// </summary>
		public float timeSlept
		{
			get
			{
				if (_timeSlept == -1 || _timeSlept < 0)
				{
					_timeSlept = PlayerPrefs.GetFloat(hashCode + "TIMESLEPT");
				}
				
				return _timeSlept;
			}

			set
			{
				_timeSlept = value;
				PlayerPrefs.SetFloat(hashCode + "TIMESLEPT", value);
			}
		}
		[SerializeField]
		private float _dirt;

		/// <summary>
		/// Dirt value at which the dirt sprite was last rebuilt; see the Dirt setter.
		/// </summary>
		private float _cahcedDirt;

		[SerializeField]
		private float _boughtAtTime = -1;

		private float _wentSleepAt = -1;

		private float _timeSlept = -1;

		private float _timeHealthWasZero = -1;

		/// <summary>
		/// Runs its work after a 0.1 s delay and only for the current egg. It brings dirt,
		/// zero-health time and sleep time up to date for the real time since
		/// PlayerPrefInterface.LastTimeSaved, cancels pending local notifications, and makes a
		/// click on the egg play the laugh sound.
		/// </summary>
		private void Start()
		{

			// Forces reloadAppearance on the first Update.
			_appearanceReload = true;

			new CoroutineInstance(delegate
			{
				if (this == PlayerData.Instance.CurrentEgg)
				{
					// Offline dirt: for example, 10 hours away is 36000 s × 0.0005778 ≈ 20.8 dirt;
					// the Dirt setter also updates the sprite.
					Dirt += (float) new TimeSpan(DateTime.UtcNow.Ticks - PlayerPrefInterface.LastTimeSaved.Ticks).TotalSeconds * DirtFactor;
					if (health == 0)
					{ 
						Debug.Log(PlayerPrefInterface.LastTimeSaved);
						// Health reads exactly 0 here, so the whole offline span counts as time at
						// zero health and pushes hatching back by the same amount.
						timeHealthWasZero += (float) new TimeSpan(DateTime.UtcNow.Ticks - PlayerPrefInterface.LastTimeSaved.Ticks).TotalSeconds;
					}
					else
					{
						Debug.Log("Health is: " + health + " Fun is: " + fun + " Hunger is: " + hunger);
					}

					// The flag was set when the app paused or quit while the tank was dark. The
					// gap since then counts as sleep, and resetting WentSleepAt clears the flag so
					// the gap is not counted twice.
					if (PlayerPrefs.GetInt(hashCode + "wasSleeping") == 1)
					{
						timeSlept += TimeManagment.GetSystemTime() - WentSleepAt;
						Debug.Log(" Was sleeping for: " + (TimeManagment.GetSystemTime() - WentSleepAt));
						WentSleepAt = 0;

						// After a further 0.1 s, if the current place is a tank, it is shown dark again
						// to match the restored sleep state.
						var darkenTank = new CoroutineInstance(delegate {
							if(MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.type == Game.Code.Core.Content.Places.Place.PlaceType.Tank)
							{
								MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.lightOn = false;
								MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.transform.FindChild("Dark").gameObject.SetActive(true);
								MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.transform.FindChild("light").gameObject.SetActive(true);
							}
						},0.1f);
						darkenTank.Start();
					}

					// Notifications scheduled on pause or quit are dropped once the game is
					// running again.
					AutoSerializedAsset<AGNotifications>.Asset.API.CancelAllLocalNotifications();
					GetComponent<tk2dUIItem>().OnClick += delegate
                    {
                        SoundManager.GetInstance().Play("Laugh");
					};
				}
			} ,0.1f).Start();
		}

		/// <summary>
		/// Seconds of life needed before Update hatches the egg: the selected creature's hatchTime
		/// plus time spent at zero health, or 1000 with no selected creature.
		/// </summary>
		public float timeToHatch
		{
			get
			{
                Creature creature = PlayerData.GetInstance().SelectedCreature;
                if (creature == null)
                    return 1000;
                return creature.hatchTime + timeHealthWasZero;
			}
		}

		/// <summary>
		/// Stored base, minus whole points lost over time lived, plus whole points given back for
		/// time slept at SLEEP_RATIO. For example, _hunger 80 at 8/h with 3 h lived and 2 h slept
		/// gives 80 - 24 + 8 = 64. Reading also changes the stored base and the scores.
		/// </summary>
		public int hunger
		{
			get
			{
                float HungerStat = _hunger - (int)(HungerLosePerHour * timeLived / 60f / 60f) + (int)(HungerLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO);
                // Below -10, the stored base is raised by a step sized to how far below it is, and
                // _negativeScore is lowered by the same step. Repeated reads pull the stat back
                // toward zero while lowering health. For example, -15 becomes -13 and the score
                // drops by 2; between -10 and 0 nothing changes.
                if (_hunger - (int)(HungerLosePerHour * timeLived / 60f / 60f) + (int)(HungerLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO) < 0)
                {
                    if (HungerStat < -100000)
                    {
                        _negativeScore -= 50000;
                        _hunger += 50000;
                    }
                    else if (HungerStat < -10000)
                    {
                        _negativeScore -= 5000;
                        _hunger += 5000;
                    }
                    else if (HungerStat < -1000)
                    {
                        _negativeScore -= 500;
                        _hunger += 500;
                    }
                    else if (HungerStat < -100)
                    {
                        _negativeScore -= 50;
                        _hunger += 50;
                    }
                    else if (HungerStat < -10)
                    {
                        _negativeScore -= 2;
                        _hunger += 2;
                    }
                }
                // Above 100, each read takes 2 off the base and adds 2 to PositiveScore; for
                // example, 105 returns 103.
                if (_hunger - (int)(HungerLosePerHour * timeLived / 60f / 60f) + (int)(HungerLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO) > 100)
                {
                    _hunger -= 2;
                    PositiveScore += 2;
                }
                return _hunger - (int)(HungerLosePerHour * timeLived / 60f / 60f) + (int)(HungerLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO); ;
			}

			
			set
			{
                // Stores the value plus the current loss minus the sleep credit, so the getter
                // returns exactly this value right after.
                _hunger = (int)(HungerLosePerHour * timeLived / 60f / 60f) - (int)(HungerLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO) + value;
			}
		}
        



		/// <summary>
		/// Same formula and read-time adjustments as hunger but with FunLosePerHour; the steps
		/// share _negativeScore and PositiveScore with hunger.
		/// </summary>
		public int fun
		{
			get
			{
                float FunStat = _fun - (int)(FunLosePerHour * timeLived / 60f / 60f) + (int)(FunLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO);
                if (_fun - (int)(FunLosePerHour * timeLived / 60f / 60f) + (int)(FunLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO) < 0)
                {
                    if (FunStat < -100000)
                    {
                        _negativeScore -= 50000;
                        _fun += 50000;
                    }
                    else if (FunStat < -10000)
                    {
                        _negativeScore -= 5000;
                        _fun += 5000;
                    }
                    else if (FunStat < -1000)
                    {
                        _negativeScore -= 500;
                        _fun += 500;
                    }
                    else if (FunStat < -100)
                    {
                        _negativeScore -= 50;
                        _fun += 50;
                    }
                    else if (FunStat < -10)
                    {
                        _negativeScore -= 2;
                        _fun += 2;
                    }
                }
                if (_fun - (int)(FunLosePerHour * timeLived / 60f / 60f) + (int)(FunLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO) > 100)
                {
                    _fun -= 2;
                    PositiveScore += 2;
                }
                return _fun - (int)(FunLosePerHour * timeLived / 60f / 60f) + (int)(FunLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO); ;
			}

			set
			{
                // Stores the value plus the current loss minus the sleep credit, as the hunger
                // setter does; a value above 100 or below -10 is still adjusted by the getter on
                // the next read.
                _fun = (int)(FunLosePerHour * timeLived / 60f / 60f) - (int)(FunLosePerHour * timeSlept / 60f / 60f * SLEEP_RATIO) + value;
			}
		}

		/// <summary>
		/// Stored base plus a sixth of _negativeScore, truncated. For example, a score of -60 gives
		/// -10; with _health 5 the sum is -5, so _health becomes 10 and 0 is returned. The result
		/// is never below 0, and each read above 115 lowers the base by one.
		/// </summary>
		public int health
		{
			get
			{
                if (_health + (int)(_negativeScore / 6) < 0)
                    _health = Mathf.Abs((int)(_negativeScore / 6));
                if (_health + (int)(_negativeScore / 6) > 115)
                    _health--;
                return _health + (int)(_negativeScore / 6);


			}

			set
			{
				// Shifts the base by the difference from the current reading; for example, reading
				// 40 and setting 60 adds 20. Reading health first may itself change _health.
				_health = _health + (value - health);
			}
		}
		/// <summary>
		/// Raw stored bases for the three stats; the properties above derive the visible values
		/// from them.
		/// </summary>
		public int _hunger, _fun, _health;
        
		/// <summary>
		/// Accumulates sleep every fixed step while the tank is dark, whether or not this is the
		/// current egg; the timeSlept setter writes to PlayerPrefs each time.
		/// </summary>
		private void FixedUpdate()
		{
			if (isSleeping)
			{
				timeSlept += Time.fixedDeltaTime;
			}
		}

		/// <summary>
		/// Only the current egg collects dirt and zero-health time, follows the PositionForMyEgg
		/// anchor and can hatch.
		/// </summary>
		public void Update()
		{
			if (_appearanceReload)
			{
				reloadAppearance();
			}
			if (PlayerData.GetInstance().CurrentEgg == this)
			{
				// Dirt is kept within 0 to 100 before this frame's increment is added.
				Dirt = Mathf.Clamp(Dirt, 0, 100);
				Dirt += Time.deltaTime * DirtFactor;
				
				if (health == 0)
				{
					// Extends timeToHatch by each frame spent at zero health.
					timeHealthWasZero += Time.deltaTime;
				}

				PositionForMyEgg anchor = PositionForMyEgg.GetInstance();

				if (anchor != null)
				{
					transform.position = anchor.transform.position;
					transform.localScale = anchor.transform.lossyScale;
					transform.rotation = anchor.transform.rotation;

				}
				else
				{
					// Without an anchor in the scene, the egg is parked at local (-500, 0, 0); the
					// check avoids rewriting the same position.
					if (transform.localPosition != new Vector3(-500, 0, 0))
					transform.localPosition = new Vector3(-500, 0, 0);
				}

				// Hatches once time lived passes timeToHatch, a creature id is chosen and the
				// place is not the main menu. hatched takes HatchEggTo's result, so a false result
				// retries on the next frame.
				if (timeToHatch < timeLived && _creatureToHatch != -1 && !hatched && MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace.type != Game.Code.Core.Content.Places.Place.PlaceType.MainMenu)
				{
					GameObject creatureObject = Prefabs.Load("Content/Characters/Creatures/Creature" + _creatureToHatch);
					Creature creature = creatureObject.GetComponent<Creature>();
					hatched = PlayerData.GetInstance().HatchEggTo(creature);
				}
			}
		}

		/// <summary>
		/// Applies colors and sprites from EggColorConfig by the stored indices. Each block has its
		/// own try, so an out-of-range index logs its stack trace and skips only that block; the
		/// reload flag is cleared either way.
		/// </summary>
		private void reloadAppearance()
		{
			try
			{
				foreach (tk2dSprite sprite in _skin)
				{
					sprite.color = EggColorConfig.GetInstance().SkinColors[_skinColor].color;
				}
			}
			catch (ArgumentOutOfRangeException e)
			{
				UnityEngine.Debug.LogError(e.StackTrace);
			}

			try
			{
				foreach (tk2dSprite sprite in _eyeBalls)
				{
					sprite.color = EggColorConfig.GetInstance().EyeColors[_eyeBallColor].color;
				}
			}
			catch (ArgumentOutOfRangeException e)
			{
				UnityEngine.Debug.LogError(e.StackTrace);
			}

			try
			{
				foreach (tk2dClippedSprite sprite in _eyeLits)
				{
					// Eye lids take the skin color.
					sprite.color = EggColorConfig.GetInstance().SkinColors[_skinColor].color;
				}
			}
			catch (ArgumentOutOfRangeException e)
			{
				UnityEngine.Debug.LogError(e.StackTrace);
			}

		    try
		    {
				
		        // Pattern id 0 hides the pattern sprite.
		        _pattern.gameObject.SetActive(_patternId != 0);
		        _pattern.SetSprite(_patternId);
				// A pattern named lines2 keeps its current color; names ending in 2 or 3, and
				// cards, are drawn white; the rest take the chosen pattern color.
				if(_pattern.CurrentSprite.name != "lines2"){
                    if (_pattern.CurrentSprite.name.EndsWith("2") || _pattern.CurrentSprite.name.EndsWith("3") || _pattern.CurrentSprite.name == "cards")
					{
						_pattern.color = Color.white;
					}
					else
					{
						_pattern.color = EggColorConfig.GetInstance().PatternColors[_patternColor].color;
					}
		        }
		        
				// The extra is set inside the pattern try, so an out-of-range pattern color index
				// also leaves the extra unchanged.
				_extra.SetSprite(_extraId);
		        
                
		    }
		    catch (ArgumentOutOfRangeException e)
		    {
		        UnityEngine.Debug.LogError(e.StackTrace);
		    }

			_appearanceReload = false;
		}

		public bool isAngry { get; set; }

		public bool isSad
		{
			get
			{
				return fun < 50;
			}
		}

		public bool isIll
		{
			get
			{
				return health < 50;
			}
		}

		public bool isHungry
		{
			get
			{
				return hunger < 50;
			}
		}

		/// <summary>
		/// True in a tank with the light off; unlike IsSeeping, it returns false when there is no
		/// current place.
		/// </summary>
		public bool isSleeping
		{
			get
			{
				Place place = MonoSingletonPersistent<ContentHandler>.Instance.CurrentPlace;
				if (place != null && place.type == Game.Code.Core.Content.Places.Place.PlaceType.Tank && !place.lightOn)
				{
					return true;
				}

				return false;
			}
		}

		public float Dirt
		{
			get
			{
				return _dirt;
			}
			// The dirt sprite's alpha is -0.5 + dirt/50, so 25 dirt is invisible and 75 is fully
			// opaque. The sprite is rebuilt only when the value moves more than 1 from the last
			// rebuilt value, about every 29 minutes of normal build-up.
			set
			{
				if (Mathf.Abs(value - _cahcedDirt) > 1)
				{
					_dirtSprite.color = new Color(1, 1, 1, -0.5f + (value/50));
					_dirtSprite.ForceBuild();
					_cahcedDirt = value;
				}
				_dirt = value;
			}
		}

        

		/// <summary>
		/// Starts the life clock. TimeBoost is cleared first, so the purchase time is the plain
		/// system time and timeLived starts at 0.
		/// </summary>
		public void JustBought()
		{
            
			TimeManagment.TimeBoost = 0;
			_boughtAtTime = TimeManagment.GetSystemTime() + TimeManagment.TimeBoost;
		}

		/// <summary>
		/// On quit, replaces pending local notifications with ones based on the current stat
		/// values, and records whether the egg was asleep so Start can credit the sleep on the next
		/// launch. Unlike OnApplicationPause, it runs for any egg.
		/// </summary>
		void OnApplicationQuit(){
			AutoSerializedAsset<AGNotifications>.Asset.API.CancelAllLocalNotifications();
			foreach (AGNotificaiton notification in GetNotifications())
			{
				AutoSerializedAsset<AGNotifications>.Asset.API.FireNotification(notification);
			}

			if (isSleeping)
			{
				WentSleepAt = TimeManagment.GetSystemTime();
				Debug.Log("App was paused timeSlept: " + timeSlept);
			}
			else
			{
				WentSleepAt = 0;
			}
		}

		/// <summary>
		/// Pausing does what quitting does. Resuming cancels the scheduled notifications, credits
		/// the time spent asleep while paused and clears the sleep flag. Only the current egg
		/// reacts.
		/// </summary>
		public void OnApplicationPause(bool pauseStatus)
		{
			Debug.Log("pause: " + pauseStatus);
			if (this == PlayerData.Instance.CurrentEgg)
			{
				if (pauseStatus)
				{
					AutoSerializedAsset<AGNotifications>.Asset.API.CancelAllLocalNotifications();
					foreach (AGNotificaiton notification in GetNotifications())
					{
						AutoSerializedAsset<AGNotifications>.Asset.API.FireNotification(notification);
					}

					if (isSleeping)
					{
						WentSleepAt = TimeManagment.GetSystemTime();
					}
					else
					{
						WentSleepAt = 0;
					}
				}
				else
				{
					AutoSerializedAsset<AGNotifications>.Asset.API.CancelAllLocalNotifications();
					if (PlayerPrefs.GetInt(hashCode + "wasSleeping") == 1)
					{
						timeSlept += TimeManagment.GetSystemTime() - WentSleepAt;
						Debug.Log("pause Was sleeping for: " + (TimeManagment.GetSystemTime() - WentSleepAt));
						WentSleepAt = 0;
					}
				}
			}
		}

		/// <summary>
		/// Builds one notification per stat threshold still ahead: hunger 70, 50 and 0 (ids 0–2),
		/// fun 70, 30 and 0 (ids 3–5), and health 0 (id 6). Loss rates are halved while the tank is
		/// dark. Reading hunger, fun and health here can apply the getters' adjustments.
		/// </summary>
		List<AGNotificaiton> GetNotifications()
		{
			List<AGNotificaiton> notificaitons = new List<AGNotificaiton>();
            if (hunger > 70)
            {
                AGNotificaiton notProducedHappyHunger = new AGNotificaiton();
                notProducedHappyHunger.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HUNGER-TITLE");
                notProducedHappyHunger.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HUNGER-HITS-70");
                notProducedHappyHunger.FireTime = GetTimeTillPropertyHitsVal(hunger, HungerLosePerHour * (IsSeeping ? 0.5f : 1), 70);
                notProducedHappyHunger.ID = 0;
                notificaitons.Add(notProducedHappyHunger);
            }
            if (hunger > 50)
            {
                AGNotificaiton notMadeSadHungerHits50 = new AGNotificaiton();
                notMadeSadHungerHits50.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HUNGER-TITLE");
                notMadeSadHungerHits50.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HUNGER-HITS-50");
                notMadeSadHungerHits50.FireTime = GetTimeTillPropertyHitsVal(hunger, HungerLosePerHour * (IsSeeping ? 0.5f : 1), 50);
                notMadeSadHungerHits50.ID = 1;
                notificaitons.Add(notMadeSadHungerHits50);
            }
            if (hunger > 0)
            {
                AGNotificaiton notMadeSadHungerHits0 = new AGNotificaiton();
                notMadeSadHungerHits0.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HUNGER-TITLE");
                notMadeSadHungerHits0.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HUNGER-HITS-0");
                notMadeSadHungerHits0.FireTime = GetTimeTillPropertyHitsVal(hunger, HungerLosePerHour * (IsSeeping ? 0.5f : 1), 0);
                notMadeSadHungerHits0.ID = 2;
                notificaitons.Add(notMadeSadHungerHits0);
            }
            if (fun > 70)
            {
                AGNotificaiton notProducedHappyFun = new AGNotificaiton();
                notProducedHappyFun.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-FUN-TITLE");
                // Random.Range with ints excludes the upper bound, so one of the variants R0 to R4
                // is picked.
                notProducedHappyFun.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-FUN-HITS-70-R" + UnityEngine.Random.Range(0, 5));
                notProducedHappyFun.FireTime = GetTimeTillPropertyHitsVal(fun, FunLosePerHour * (IsSeeping ? 0.5f : 1), 70);
                notProducedHappyFun.ID = 3;
                notificaitons.Add(notProducedHappyFun);
            }
            if (fun > 30)
            {
                AGNotificaiton notMadeSadFun = new AGNotificaiton();
                notMadeSadFun.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-FUN-TITLE");
                notMadeSadFun.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-FUN-HITS-30-R" + UnityEngine.Random.Range(0, 5));
                notMadeSadFun.FireTime = GetTimeTillPropertyHitsVal(fun, FunLosePerHour * (IsSeeping ? 0.5f : 1), 30);
                notMadeSadFun.ID = 4;
                notificaitons.Add(notMadeSadFun);
            }
            if (fun > 0)
            {
                AGNotificaiton notMadeSadFunHits0 = new AGNotificaiton();
                notMadeSadFunHits0.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-FUN-TITLE");
                notMadeSadFunHits0.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-FUN-HITS-0");
                notMadeSadFunHits0.FireTime = GetTimeTillPropertyHitsVal(fun, FunLosePerHour * (IsSeeping ? 0.5f : 1), 0);
                notMadeSadFunHits0.ID = 5;
                notificaitons.Add(notMadeSadFunHits0);
            }
            if (health > 0)
            {
                AGNotificaiton notMadeAngryHealthLonely = new AGNotificaiton();
                notMadeAngryHealthLonely.Title = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HEALTH-TITLE");
                notMadeAngryHealthLonely.Text = MonoSingletonPersistent<Localization>.Instance.GetValue("NOTIFICATION-HEALTH-HITS-0");
                notMadeAngryHealthLonely.FireTime = GetTimeTillHealthHitsVal(0);
                notMadeAngryHealthLonely.ID = 6;
                notificaitons.Add(notMadeAngryHealthLonely);
            }

			return notificaitons;
		}

		/// <summary>
		/// Hours until the value reaches zero at the given rate; a non-positive, infinite or NaN
		/// result means now.
		/// </summary>
		private DateTime GetTimeTillPropertyHitsZero(int propertyValue, float propertyLossPerHour)
		{
			float timeTillZero = (propertyValue) / propertyLossPerHour;
			if (timeTillZero > 0 && !Single.IsInfinity(timeTillZero) && !Single.IsNaN(timeTillZero))
			{
				return DateTime.UtcNow.AddHours(timeTillZero);
			}
			return DateTime.UtcNow;
		}

        private DateTime GetTimeTillPropertyHitsVal(int propertyValue, float propertyLossPerHour, float targetValue)
        {
            // Hours = (value - target) / rate. E.g. hunger 90 at 8/h, target 70: 20/8 = 2.5 h. A
            // zero, negative, infinite or NaN result fires now.
            float hoursTillTarget = (propertyValue - targetValue) / propertyLossPerHour;
            if (hoursTillTarget > 0 && !Single.IsInfinity(hoursTillTarget) && !Single.IsNaN(hoursTillTarget))
            {
                
                return DateTime.UtcNow.AddHours(hoursTillTarget);
            }
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Fire time is the wait until the first of fun or hunger reaches zero, plus health / (fun
        /// rate + health rate) / 2 × (1 - target/100) hours. For example, health 100 with rates 12
        /// and 6 and target 0 gives 100 / 18 / 2 ≈ 2.8 h after the first stat empties.
        /// </summary>
        private DateTime GetTimeTillHealthHitsVal(float targetValue)
        {
            DateTime targetTimeFun = GetTimeTillPropertyHitsVal(fun, FunLosePerHour * (IsSeeping ? 0.5f : 1), 0);
			DateTime targetTimeHunger = GetTimeTillPropertyHitsVal(hunger, HungerLosePerHour * (IsSeeping ? 0.5f : 1), 0);
			TimeSpan timeTillFunOrHungerZero;
			if(DateTime.Compare(targetTimeFun, targetTimeHunger) < 0){
				timeTillFunOrHungerZero = targetTimeFun - DateTime.UtcNow;
            }
			else{
				timeTillFunOrHungerZero = targetTimeHunger - DateTime.UtcNow;
			}

			float hoursTillTarget = (health) / (FunLosePerHour + HealthLosePerHour) / 2 * (1 - targetValue / 100);
			return DateTime.UtcNow.AddHours(hoursTillTarget).Add(timeTillFunOrHungerZero);
        }


		/// <summary>
		/// Half of the hours until zero; a non-positive result means now.
		/// </summary>
		private DateTime GetTimeTillPropertyHitsHalf(int propertyValue, float propertyLossPerHour)
		{
			float timeTillZero = (propertyValue) / propertyLossPerHour;
			if (timeTillZero > 0)
			{
				return DateTime.UtcNow.AddHours(timeTillZero / 2);
			}
			return DateTime.UtcNow;
		}
	}
}
