/*
 * Horizontal strip of colour swatches that the user drags to pick a colour. Setting Colors clones
 * a template swatch for each colour. While the strip is dragged or pressed, Update selects the
 * unlocked swatch nearest world x 0 and ticks on each change; once released, it eases the strip so
 * the selected swatch sits at the origin. _selectedId is shared by Update, swatch clicks and
 * SelectedColor. Update needs at least one swatch, since SelectedColorSprite indexes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Code.Core.Content;
using Game.Code.Core.Content.ShopItems;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.Controlls.Slider
{
  public class ColorSlider : MonoBehaviour
  {

    [UsedImplicitly]
    [SerializeField]
    private Transform _slider;
    private tk2dUIDragItem _dragSlider;

    [UsedImplicitlyAttribute]
    [SerializeField]
    private tk2dSlicedSprite colorInstance;

    public bool[] lockedItems;

    [UsedImplicitlyAttribute]
    [SerializeField]
    private List<ColorItem> colors = new List<ColorItem>();


    private tk2dSlicedSprite SelectedColorSprite
    {
      get
      {
        // -1 is turned into 0 and stored.
        if (_selectedId == -1)
          _selectedId = 0;
        return this.ColorSprites[this._selectedId];
      }
      set
      {
        // A sprite not in the list gives -1, which the getter later turns into 0.
        this._selectedId = this.ColorSprites.IndexOf (value);
      }
    }

    public int _selectedId = -1;

    public List<ColorItem> Colors
    {
      get
      {
        return colors;
      }
      set
      {
        colors = value;

        // The template is hidden so only the clones show.
        colorInstance.gameObject.SetActive(false);
        var counter = 0;
        foreach (var color in colors)
        {
          var go = (GameObject) Instantiate(colorInstance.gameObject);
          var spr = go.GetComponent<tk2dSlicedSprite>();
          spr.gameObject.SetActive(true);
          spr.transform.parent = _slider;
          spr.transform.localScale = Vector3.one;
          // Swatches are spaced 0.25 apart from half the count left of the origin. With 4 colours,
          // x is -0.5, -0.25, 0, 0.25.
          spr.transform.localPosition = (Vector3.zero) + new Vector3(((-colors.Count / 2.0f + counter)) / 4.0f, 0, 0);
          spr.color = new Color(color.color.r, color.color.g, color.color.b, color.color.a);
          spr.ForceBuild();
          ColorSprites.Add(spr);

          // Copied on each pass so every click handler keeps its own index rather than the final
          // counter.
          int swatchIndex = counter;
          var spriteItem = spr.GetComponent<tk2dUIItem>();
          if (spriteItem != null)
            spriteItem.OnClick += () => _selectedId = swatchIndex;

          counter++;
        }
      }
    }

    public Color SelectedColor
    {
      get
      {
        return SelectedColorSprite.color;
      }
      set
      {
        // Picks the swatch with the smallest sum of absolute channel differences, ignoring alpha.
        // With no swatches the id becomes -1.
        tk2dSlicedSprite closest = null;

        // Where is lazy and reads closest as it changes, so each swatch is compared with the best
        // so far, and ties keep the earlier one. For red (1,0,0) against swatches (1,0,0) and
        // (1,0.5,0), the distances are 0 and 0.5, so the first swatch wins.
        foreach (var colorSprite in ColorSprites.Where(colorSprite => closest == null || Mathf.Abs(colorSprite.color.r - value.r) + Mathf.Abs(colorSprite.color.g - value.g) + Mathf.Abs(colorSprite.color.b - value.b) < Mathf.Abs(closest.color.r - value.r) + Mathf.Abs(closest.color.g - value.g) + Mathf.Abs(closest.color.b - value.b)))
        {
          closest = colorSprite;
        }

        this._selectedId = ColorSprites.IndexOf(closest);
      }
    }

    private List<tk2dSlicedSprite> colorSprites = new List<tk2dSlicedSprite>();

    public List<tk2dSlicedSprite> ColorSprites
    {
      get
      {
        return colorSprites;
      }
    }

    [UsedImplicitlyAttribute]
    private void Start()
    {
      _dragSlider = _slider.GetComponent<tk2dUIDragItem>();
    }

    // Update is called once per frame
    [UsedImplicitlyAttribute]
    private void Update()
    {
      var last = this.SelectedColorSprite;

      if (_dragSlider.isSliding || _dragSlider.IsBtnActive)
      {
        int i = -1;
        foreach (var colorSprite in this.ColorSprites)
        {
          i++;
          // i counts every swatch, locked or not, so it stays aligned with lockedItems; swatches
          // past the end of lockedItems count as unlocked.
          if (lockedItems != null && lockedItems.Length > i && lockedItems[i])
          {
            continue;
          }

          // Each swatch is compared with the current selection, which may already have changed in
          // this loop. A locked starting selection stays unless an unlocked swatch is nearer.
          if (Math.Abs(colorSprite.transform.position.x) < Math.Abs(SelectedColorSprite.transform.position.x))
          {
            SelectedColorSprite = colorSprite;
          }
        }
      }

      if (SelectedColorSprite != last)
        SoundManager.GetInstance().Play("RollTick");

      if (!_dragSlider.isSliding && !_dragSlider.IsBtnActive)
      {
        var position = _slider.localPosition;
        // Each frame closes a fraction of the gap equal to 10 times the frame delta; with a gap of
        // 0.5 and a delta of 0.02, the strip moves 0.1.
        position.x += (-SelectedColorSprite.transform.localPosition.x - position.x) * Timer.unscaledDeltaTime * 10.0f;
        this._slider.localPosition = position;
      }
    }
  }
}
