/*
 * Shrinks this object and raises its z as its world x moves away from 0. At x 0.3 the scale is 0.7
 * of the starting scale and z gains 0.03; the scale never drops below half.
 */
using UnityEngine;

public class SlideScaleunit : MonoBehaviour
{

  private Vector3 _initialPosition = Vector3.zero;
  private Vector3 _initialScale = Vector3.zero;

  void Start()
  {

    _initialPosition = transform.localPosition;
    _initialScale = transform.localScale;
  }

  void Update()
  {
    var x = Mathf.Abs(transform.position.x);
    var z = x / 10;
    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _initialPosition.z + (z));
    transform.localScale = _initialScale * Mathf.Clamp((1 - x), .5f, 1);
  }
}
