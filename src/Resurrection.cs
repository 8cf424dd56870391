/*
 * Checkpoint: entering its trigger makes the player invulnerable and cyan, runs the optional
 * callback and grows the marker, and leaving reverses these. The first entry also recolours the
 * marker and makes it GameManager's respawn point. Later entries leave the respawn point as it is.
 */
using DG.Tweening;
using MyTool.Tools;
using UnityEngine;

public class Resurrection : MonoBehaviour
{
    public bool IsUse => isUse;
    bool isUse = true;
    public MeshRenderer mr;
    public Color toColor;
    public Callback callback;

    public void Use()
    {
        if (isUse)
        {
            mr.material.DOColor(toColor, 0.2f);
            isUse = false;
            GameManager.gm.resurrection = transform;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameManager.gm.player.isGod = true;
        GameManager.gm.player.SetColor(Color.cyan,true);

        callback?.Invoke();
        Use();
        transform.DOScale(Vector2.one * 2, 0.3f);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        transform.DOScale(Vector2.one, 0.3f);
        GameManager.gm.player.isGod = false;
        GameManager.gm.player.SetColor(Color.cyan,false);
    }
}
