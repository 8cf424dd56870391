/*
 * Editor helper that spawns count brick copies as children, names them by index and places each at
 * direction * i. For example, count 3 with the default direction gives x = 0, 1, 2.
 */
using UnityEngine;

public class MapBuild : MonoBehaviour
{
    public Vector2 direction = Vector2.right;
    [Space]
    public GameObject brickPrefab;
    public int count;

    public void ToolNew()
    {
        for (int i = 0; i < count; i++)
        {
            var g = Instantiate(brickPrefab, transform);
            g.name = i.ToString();
            g.transform.localPosition = direction * i;
        }
    }
}
