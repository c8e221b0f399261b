/*
 * A card holding one egg. On wake it replaces the placeholder egg with a freshly loaded one, then
 * gives it a random look and full stats. Sadness is set through the egg's fun value, and clicks
 * are passed to the owning minigame.
 */
using UnityEngine;
using Game.Code.Core.AppData;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content.Characters.Ext;

namespace Game.Code.Core.Content.Places.Games.SadEgg
{
	public class SadEggCard : MonoBehaviour
	{

		[SerializeField] private tk2dSlicedSprite _background;

		[SerializeField] private Characters.Egg _egg;

		public SadEggMinigame minigame { get; set; }

		public bool isSad
		{
			get
			{
				if (_egg != null)
				{
					return _egg.isSad;
				}
				return false;
			}
			set
			{
				if (_egg != null)
				{
					// Sad is written as fun 0 and not sad as fun 100; the emotion controller is
					// then prompted to react.
					_egg.fun = value ? 0 : 100;
					_egg.GetComponent<EmotionController>().DoSomething();
				}
			}
		}

		public void Awake ()
		{
			// The loaded egg takes over the placeholder's parent and local transform before the
			// placeholder is destroyed.
			Characters.Egg newEgg = MonoSingletonPersistent<ContentHandler>.Instance.LoadEgg (0);
			newEgg.transform.parent = _egg.transform.parent;
			newEgg.transform.localPosition = _egg.transform.localPosition;
			newEgg.transform.localScale = _egg.transform.localScale;
			newEgg.transform.localRotation = _egg.transform.localRotation;
			
			Destroy (_egg.gameObject);
			
			_egg = newEgg;
			RandomizeEggType ();
		}



		public void RandomizeEggType ()
		{
			// Turns the card by 0, 90, 180 or 270 degrees, since the integer range excludes 4.
			transform.Rotate (new Vector3 (0, 0, Random.Range (0, 4) * 90));
			if (_egg != null)
			{
				{

					_egg.hunger = 100;
					_egg.fun = 100;
					_egg.health = 100;

					_egg._eyeBallColor = Random.Range (0, EggColorConfig.GetInstance().EyeColors.Count);
					_egg._skinColor = Random.Range (0, EggColorConfig.GetInstance().SkinColors.Count);
					_egg._patternColor = Random.Range (0, EggColorConfig.GetInstance().PatternColors.Count);

					_egg._extraId = Random.Range (0, EggColorConfig.GetInstance()._extraCollectionCount);
					_egg._patternId = Random.Range (0, EggColorConfig.GetInstance()._patternCollectionCount);

					_egg.appearanceUpdate = true;
					_egg.GetComponent<EmotionController>().DoSomething();
				}
			}
		}


		public void ClickedOn ()
		{
			minigame.ClickOnCard (this);
		}
	}
}
