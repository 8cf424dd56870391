/*
 * Moves a trap back and forth between its starting local position and endPos, with moveSpeed used
 * as each leg's tween duration in seconds. It can also spin the trap about rotatePos on every
 * physics step.
 */
using DG.Tweening;
using UnityEngine;

public class MoveTrap : MonoBehaviour
{
    public bool isMove = true;
    public float moveSpeed;
    public Vector3 endPos;
    /// <summary>
    /// As a Vector2 this drops the starting z, so the return leg aims at z = 0.
    /// </summary>
    Vector2 startPos;

    public float rotateSpeed = 1;
    public bool isRotate;
    public Vector3 rotatePos;

    void Start()
    {
        if (isMove)
        {
            startPos = transform.localPosition;
            MoveT();
        }
    }

    private void FixedUpdate()
    {
        if (isRotate)
        {
            transform.Rotate(rotatePos, Time.deltaTime * rotateSpeed);
        }
    }

    void MoveT()
    {
        transform.DOLocalMove(endPos, moveSpeed).onComplete = MoveS;
    }

    void MoveS()
    {
        transform.DOLocalMove(startPos, moveSpeed).onComplete = MoveT;
    }
}
