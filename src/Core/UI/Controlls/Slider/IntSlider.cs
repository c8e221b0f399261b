using System;
using System.Collections.Generic;
using Game.Code.Core.Content;
using UnityEngine;


namespace Game.Code.Core.UI.Controlls.Slider
{
  public class IntSlider : MonoBehaviour
  {

    [UsedImplicitlyAttribute]
    [SerializeField]
    private Transform _slider;
    private tk2dUIDragItem _dragSlider;

    [SerializeField]
    [UsedImplicitlyAttribute]
    private tk2dTextMesh intInstance;

    [SerializeField]
    public List<int> I = new List<int>();

    private tk2dTextMesh SelectedIntLabel
    {
      get
      {
        if (_selectedId == -1)
          _selectedId = 0;
        return this.Labels[this._selectedId];
      }
      set
      {
        this._selectedId = this.Labels.IndexOf (value);
      }
    }

    public int SelectedInt
    {
      get
      {
        // Parses the label back and subtracts 1, so a label showing 3 gives 2.
        return int.Parse(SelectedIntLabel.text) - 1;
      }
    }

    public int _selectedId = -1;

    private List<tk2dTextMesh> Labels = new List<tk2dTextMesh>();

    [UsedImplicitlyAttribute]
    private void Start()
    {
      _dragSlider = _slider.GetComponent<tk2dUIDragItem>();

      intInstance.gameObject.SetActive(false);

      // The selection starts in the middle by integer division: 5 values give index 2, and 4
      // values also give 2.
      _selectedId = I.Count / 2;

      foreach (var value in I)
      {
        var go = (GameObject) Instantiate(intInstance.gameObject);
        var spr = go.GetComponent<tk2dTextMesh>();
        spr.gameObject.SetActive(true);
        spr.transform.parent = _slider;
        spr.transform.localScale = Vector3.one;
        // Same 0.25 spacing as ColorSlider, one step per label already placed.
        spr.transform.localPosition = (Vector3.zero) + new Vector3(((-I.Count / 2.0f + Labels.Count)) / 4.0f, 0, 0);

        spr.text = "" + value;
        spr.ForceBuild();
        Labels.Add(spr);
      }
    }

    // Update is called once per frame
    [UsedImplicitlyAttribute]
    private void Update()
    {
      if (_dragSlider.isSliding || _dragSlider.IsBtnActive)
      {
        foreach (var label in this.Labels)
        {
          // Each label is compared with the current best, which may already have changed in this
          // loop.
          if (Mathf.Abs(label.transform.position.x) < Mathf.Abs(SelectedIntLabel.transform.position.x))
          {
            SelectedIntLabel = label;
          }
        }
      }

      if (!_dragSlider.isSliding && !_dragSlider.IsBtnActive)
      {
        var position = _slider.localPosition;
        // Uses the same easing as ColorSlider, closing 10 times the frame delta of the gap each
        // frame.
        position.x += (-SelectedIntLabel.transform.localPosition.x - position.x) * Timer.unscaledDeltaTime * 10.0f;
        this._slider.localPosition = position;
      }
    }
  }
}
