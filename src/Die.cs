/*
 * A hazard that kills any PlayerController entering its trigger. When isRotate is set, it also
 * spins about the z axis at 50 degrees per second.
 */
using UnityEngine;

public class Die : MonoBehaviour
{
    public bool isRotate;

    private void FixedUpdate()
    {
        if (isRotate)
            transform.Rotate(Vector3.forward, Time.deltaTime * 50);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        collision.GetComponent<PlayerController>()?.Die();
    }
}
