/*
 * Pressing sets the static isDown flag and splits the local player's body. Releasing clears the
 * flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireJoystick : MonoBehaviour , IPointerUpHandler , IPointerDownHandler{

	public static bool isDown;

	void Start()
	{
		isDown = false;
	}

	public  void OnPointerDown(PointerEventData eventData)
	{
		isDown = true;
		GameManager.instance.myPlayer.SplitBody ();
	}

	public  void OnPointerUp(PointerEventData eventData)
	{
		isDown = false;
	}
}
