/*
 * The human-controlled Player: returning true from IsPlayer turns on the base class's score text
 * and XP updates, and MyUpdate feeds input into SetPlayerDirection.
 */
using UnityEngine;

public class PlayerController : Player
{
    public override bool IsPlayer()
    {
        return true;
    }

	public override void MyUpdate ()
	{
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
            float moveHorizontal = Input.GetAxis("Horizontal");
            float moveVertical = Input.GetAxis("Vertical");

            Vector3 newDirection = new Vector3(moveHorizontal, moveVertical, 0);
            SetPlayerDirection(newDirection);
        }

        // Runs after the editor axes, so a held joystick overrides the keyboard in the same frame.
        if (MoveJoystick.isDown)
        {
             SetPlayerDirection(MoveJoystick.direction);
        }

        base.MyUpdate();
    }

    public override void ResetForTimeMode()
    {
		isDead = false;
        bodyMass = defaultStartMass;
        scale = .9f;
        radius = .5f;
        AddMass(bodyParts[0], 0);
    }
}
