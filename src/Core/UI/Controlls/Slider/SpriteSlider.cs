using System.Collections.Generic;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.Controlls.Slider
{
  /// <summary>
  /// Horizontal sprite picker, like ColorSlider. spriteList and _selectedId go by item id, which is
  /// also the sprite id shown. While dragging, the unlocked, visible sprite nearest world x = 0
  /// becomes selected; after release the strip eases back to centre it.
  /// </summary>
  public class SpriteSlider : MonoBehaviour
  {
    [UsedImplicitly]
    [SerializeField]
    private Transform _slider;
    private tk2dUIDragItem _dragSlider;

    [UsedImplicitly]
    [SerializeField]
    private tk2dSprite spriteInstance;

    public bool[] lockedItems;
    public int _selectedId = -1;
    public List<tk2dSprite> spriteList = new List<tk2dSprite>();

    /// <summary>
    /// Unless Load came first (it may, while this is still inactive), there is one sprite per
    /// sprite of the template's collection, in id order; the selection starts on id 0.
    /// </summary>
    [UsedImplicitly]
    private void Awake()
    {
      _dragSlider = _slider.GetComponent<tk2dUIDragItem>();
      if (_selectedId == -1)
        _selectedId = 0;
      if (spriteList.Count == 0)
      {
        var refs = new int[spriteInstance.Collection.Count];
        for (int i = 0; i < refs.Length; i++)
          refs[i] = i;
        Load(refs);
      }
    }

    /// <summary>
    /// refs[id] is the slot of item id, spaced as in ColorSlider. The sprites are ready on return.
    /// </summary>
    public void Load(int[] refs)
    {
      foreach (var old in spriteList)
        Destroy(old.gameObject);
      spriteList.Clear();

      spriteInstance.gameObject.SetActive(false);
      for (int id = 0; id < refs.Length; id++)
      {
        var spr = ((GameObject) Instantiate(spriteInstance.gameObject)).GetComponent<tk2dSprite>();
        // The id is set before the copy wakes, so its own scripts see it.
        spr.spriteId = id;
        spr.transform.parent = _slider;
        spr.transform.localScale = Vector3.one;
        spr.transform.localPosition = new Vector3((-refs.Length / 2.0f + refs[id]) / 4.0f, 0, 0);
        spr.gameObject.SetActive(true);
        spriteList.Add(spr);
      }
    }

    [UsedImplicitly]
    private void Update()
    {
      var last = _selectedId;

      if (_dragSlider.isSliding || _dragSlider.IsBtnActive)
      {
        for (int i = 0; i < spriteList.Count; i++)
        {
          if (!spriteList[i].gameObject.activeSelf || (lockedItems != null && lockedItems.Length > i && lockedItems[i]))
            continue;
          if (Mathf.Abs(spriteList[i].transform.position.x) < Mathf.Abs(spriteList[_selectedId].transform.position.x))
            _selectedId = i;
        }
      }

      if (_selectedId != last)
        SoundManager.GetInstance().Play("RollTick");

      if (!_dragSlider.isSliding && !_dragSlider.IsBtnActive)
      {
        var position = _slider.localPosition;
        position.x += (-spriteList[_selectedId].transform.localPosition.x - position.x) * Timer.unscaledDeltaTime * 10.0f;
        _slider.localPosition = position;
      }
    }
  }
}
