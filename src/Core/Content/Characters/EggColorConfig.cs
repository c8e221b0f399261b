/*
 * Holds the color palettes and item lists that eggs draw their looks from. Egg.reloadAppearance
 * indexes SkinColors, EyeColors and PatternColors with each egg's stored color numbers, so those
 * numbers must stay within these lists or that part of the appearance is skipped with a logged
 * error. The extra and pattern item lists are exposed alongside, and the static helpers can build
 * prefab arrays for them from resource paths.
 */
using System.Collections.Generic;
using Game.Code.Core.Content.ShopItems;
using UnityEngine;

namespace Game.Code.Core.Content.Characters
{
	[ExecuteInEditMode]
    public class EggColorConfig : MonoSingletonPersistent<EggColorConfig>
	{
		[SerializeField]
		[UsedImplicitly]
		private List<ColorItem> _eyeColors;

		[SerializeField]
		[UsedImplicitly]
		private List<ColorItem> _skinColors;

        [UsedImplicitly]
        [SerializeField]
        private List<ColorItem> _patternColors;

		[SerializeField]
		[UsedImplicitly]
		private List<ExtraItem> _extraItems;

        [UsedImplicitly]
        [SerializeField]
        private List<PatternItem> _patternItems;

		public int _extraCollectionCount;
		public int _patternCollectionCount;
		[SerializeField]

		private bool _recreateColorors;

		public List<ColorItem> EyeColors
		{
			get { return _eyeColors; }
		}

		public List<ColorItem> SkinColors
		{
			get { return _skinColors; }
		}

        public List<ColorItem> PatternColors
        {
            get { return _patternColors; }
        }

		public List<ExtraItem> extraItems
		{
			get { return _extraItems; }
		}

        public List<PatternItem> patternItems
        {
            get { return _patternItems; }
        }
        [UsedImplicitly]
        private void Update()
		{
		}

		private static ColorItem[] GenRandomColors(string name, int amount)
		{
			return null;
		}

		/// <summary>
		/// Creates, then loads, the prefab at Content/ShopItems/Egg/Extras/&lt;name&gt;&lt;i&gt;
		/// for i from 0 to amount - 1, returning the components in index order.
		/// </summary>
		private static ExtraItem[] GenExtras(string name, int amount)
		{
			ExtraItem[] extras = new ExtraItem[amount];
			for (int i = 0; i < extras.Length; i++)
			{
				string path = "Content/ShopItems/Egg/Extras/" + name + "" + i;
				Prefabs.CreateComponentPrefab<ExtraItem>(path);
				extras[i] = Prefabs.LoadComponentFromPrefab<ExtraItem>(path);
			}
			return extras;
		}

        /// <summary>
        /// Same as GenExtras, but under the Patterns folder.
        /// </summary>
        private static PatternItem[] GenPatterns(string name, int amount)
        {
            PatternItem[] patterns = new PatternItem[amount];
            for (int i = 0; i < patterns.Length; i++)
            {
                string path = "Content/ShopItems/Egg/Patterns/" + name + "" + i;
                Prefabs.CreateComponentPrefab<PatternItem>(path);
                patterns[i] = Prefabs.LoadComponentFromPrefab<PatternItem>(path);
            }
            return patterns;
        }
	}
}
