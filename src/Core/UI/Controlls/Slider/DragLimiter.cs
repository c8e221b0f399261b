/*
 * Keeps this transform's local x and y inside the box from lowerLeftMax to upperRightMax. An
 * overshoot either snaps straight to the edge or, with Smooth, eases back over several frames. z
 * is never changed.
 */
using Game.Code.Core.Content;
using UnityEngine;

namespace Game.Code.Core.UI.Controlls.Slider
{
  public class DragLimiter : MonoBehaviour {
    public tk2dUIDragItem _drag;

    public Vector3 lowerLeftMax;
    public Vector3 upperRightMax;

    public bool Smooth = true;

    // Update is called once per frame
    [UsedImplicitlyAttribute]
    private void LateUpdate()
    {
      // Frames longer than 0.05 seconds are skipped with no clamping, so with Smooth the Lerp
      // factor is never above 0.25.
      if(Time.deltaTime > .05f)
        return;

      // Nothing is limited until _drag is assigned.
      if(_drag == null)
        return;

      // Each axis check reads the position left by the check before it. With Smooth, an x of 1.2
      // against a maximum of 1 at a delta of 0.02 moves 10% of the gap, to 1.18.
      if (transform.localPosition.x > upperRightMax.x)
      {
        if (Smooth)
          transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(upperRightMax.x, transform.localPosition.y, transform.localPosition.z), Time.deltaTime * 5.0f);
        else
          transform.localPosition = new Vector3(upperRightMax.x, transform.localPosition.y, transform.localPosition.z);
      }

      if (transform.localPosition.y > upperRightMax.y)
      {
        if (Smooth)
          transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, upperRightMax.y, transform.localPosition.z), Time.deltaTime * 5.0f);
        else
          transform.localPosition = new Vector3(transform.localPosition.x, upperRightMax.y, transform.localPosition.z);
      }

      if (transform.localPosition.x < lowerLeftMax.x)
      {
        if (Smooth)
          transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(lowerLeftMax.x, transform.localPosition.y, transform.localPosition.z), Time.deltaTime * 5.0f);
        else
          transform.localPosition = new Vector3(lowerLeftMax.x, transform.localPosition.y, transform.localPosition.z);
      }

      if (transform.localPosition.y < lowerLeftMax.y)
      {
        if (Smooth)
          transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, lowerLeftMax.y, transform.localPosition.z), Time.deltaTime * 5.0f);
        else
          transform.localPosition = new Vector3(transform.localPosition.x, lowerLeftMax.y, transform.localPosition.z);
      }

    }
  }
}
