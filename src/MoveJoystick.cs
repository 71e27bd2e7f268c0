/*
 * Turns pointer presses and drags on a UI element into a static direction, angle and pressed flag
 * that other code reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MoveJoystick : MonoBehaviour,
  IPointerUpHandler, IDragHandler, IPointerDownHandler
{
  public int movementRange;
  public RectTransform buttonBack;
  public RectTransform buttonKnob;

  public static Vector2 direction;
  public static float angle;
  public static bool isDown;
  public void Reset()
  {
    buttonKnob.position = buttonBack.position;
    direction = Vector2.zero;
  }

  /// <summary>
  /// The knob is clamped to movementRange from the base, but direction is the normalized unclamped
  /// offset; angle is in degrees from the positive x axis, so an offset straight up gives 90. A
  /// pointer exactly on the centre changes nothing.
  /// </summary>
  void MyUpdate(PointerEventData data)
  {
    Vector2 position = data.position;

    Vector2 buttonLocation = buttonBack.position;

    Vector2 joystickDirection = position - buttonLocation;

    if (joystickDirection.sqrMagnitude > 0.0f) // avoid division by zero
    {
      if (joystickDirection.magnitude > movementRange)
      {
        position = buttonLocation + joystickDirection.normalized * movementRange;
      }

      buttonKnob.position = position;
      direction = joystickDirection.normalized;
      angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
    }
  }

  public void OnDrag(PointerEventData eventData)
  {
    MyUpdate(eventData);
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    MyUpdate(eventData);
    isDown = true;
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    isDown = false;
  }

}
