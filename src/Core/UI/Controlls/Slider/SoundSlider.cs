/*
 * Ties a handle's local x to one sound tag's volume. OnEnable places the handle at volume divided
 * by Ratio, and FixedUpdate writes the absolute x times Ratio back; with Ratio 2, a volume of 0.5
 * puts the handle at 0.25.
 */
using Game.Code.Core.Content;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.Controlls.Slider
{
  public class SoundSlider : MonoBehaviour
  {
    public tk2dUIItem SlidingItem;
    private float currentValue = 0;
    public float Ratio = 1.0f;
    public Sound.Tag Tag;

    void FixedUpdate()
    {

      currentValue = Mathf.Abs(this.SlidingItem.transform.localPosition.x * Ratio);

      SoundManager.GetInstance().SetVolume(Tag, currentValue);
    }

    void OnEnable()
    {

      SlidingItem.transform.localPosition = new Vector3(SoundManager.GetInstance().GetVolume(Tag) / Ratio, SlidingItem.transform.localPosition.y,
                                            SlidingItem.transform.localPosition.z);
    }
  }
}
