/// <summary>
/// How a Brick reacts when stood on; a new brick is Normal.
/// </summary>
public enum BrickType
{
    Normal,
    Broken,
    Blast
}
