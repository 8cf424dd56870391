/*
 * Ground sensor: any collider entering its trigger refills the player's jumps and marks the player
 * grounded, and leaving the trigger clears that flag.
 */
using UnityEngine;

public class Monitoring : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameManager.gm.nowPlayerJumpCount = GameManager.gm.sourcePlayerJumpCount;
        GameManager.gm.player.SetGround(true);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        GameManager.gm.player.SetGround(false);
    }
}
