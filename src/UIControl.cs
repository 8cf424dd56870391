/*
 * Button handlers that steer the current player. Releasing either direction button sets direction
 * to zero, even if the other button is still held.
 */
using UnityEngine;

public class UIControl : MonoBehaviour
{
    PlayerController controller => GameManager.gm.player;

    public void LDown()
    {
        controller.SetDirection(Vector2.left);
    }

    public void RDown()
    {
        controller.SetDirection(Vector2.right);
    }

    public void JDown()
    {
        controller.SetJump();
    }

    public void LUp()
    {
        controller.SetDirection(Vector2.zero);
    }
    public void RUp()
    {
        controller.SetDirection(Vector2.zero);
    }
}
