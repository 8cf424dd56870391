/*
 * Gives a platform one of three behaviours when the player lands on it. Start tints Broken and
 * Blast bricks, and Step applies the landing effect. Both the five-second Outtime coroutine and
 * OnCollisionExit2D undo the Broken fade and the Blast growth. Only a Normal brick reports a first
 * landing, which lets the caller count it once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Brick : MonoBehaviour
{
    public bool IsToColor => isToColor;
    private bool isToColor = true;
    public MeshRenderer mr;
    public Color toColor;
    public BrickType brickType;

    /// <summary>
    /// Cached and shared by every Outtime run of this brick.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(5);

    private void Start()
    {
        switch (brickType)
        {
            case BrickType.Normal:
                break;
            case BrickType.Broken:
                mr.material.color = new Color32(0, 0, 255, 255);
                break;
            case BrickType.Blast:
                mr.material.color = new Color32(100, 0, 10, 255);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns true only on the first Normal landing, after which isToColor stays false. Every
    /// other call, including repeat Normal landings, starts Outtime and returns false.
    /// </summary>
    public bool Step(PlayerController player)
    {
        switch (brickType)
        {
            //变色 生成重物
            case BrickType.Normal:
                if (isToColor)
                {
                    mr.material.color = toColor;
                    isToColor = false;
                    return true;
                }
                break;
            //变透明,消失
            case BrickType.Broken:
                // Fades to full transparency over 0.45 s and only then turns the collider off, so
                // the player can still stand on it during the fade.
                mr.material.DOColor(new Color(1, 1, 1, 0), 0.45f)
                    .onComplete = () => { GetComponent<Collider2D>().enabled = false; };
                break;
            //爆炸
            case BrickType.Blast:
                // Doubles the brick's size in 0.1 s and throws the player upward with an impulse
                // of 10.
                transform.DOScale(Vector3.one * 2f, 0.1f);
                player.rb.AddForce(Vector3.up * 10f, ForceMode2D.Impulse);
                break;
            default:
                break;
        }
        StartCoroutine(Outtime());
        return false;
    }

    IEnumerator Outtime()
    {
        yield return wait;
        switch (brickType)
        {
            //变透明,消失
            case BrickType.Broken:
                mr.material.DOColor(new Color32(0, 0, 255, 255), 0.45f).onComplete = () => { GetComponent<Collider2D>().enabled = true; };
                break;
            //爆炸
            case BrickType.Blast:
                transform.DOScale(Vector3.one, 0.15f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Restores the brick as soon as a contact ends, without waiting for Outtime.
    /// </summary>
    private void OnCollisionExit2D(Collision2D collision)
    {
        switch (brickType)
        {
            case BrickType.Normal:
                break;
            case BrickType.Broken:
                mr.material.DOColor(new Color32(0, 0, 255, 255), 0.45f).onComplete = () => { GetComponent<Collider2D>().enabled = true; };
                break;
            case BrickType.Blast:
                transform.DOScale(Vector3.one, 0.15f);
                break;
            default:
                break;
        }
    }
}
