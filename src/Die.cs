using UnityEngine;

/// <summary>
/// A hazard trigger that kills any PlayerController entering it.
/// </summary>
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
        // A collider without a PlayerController makes this throw.
        collision.GetComponent<PlayerController>().Die();
    }
}
