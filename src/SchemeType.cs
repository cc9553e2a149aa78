/// <summary>
/// Side an enemy scheme enters from. The four sides are 0..3 (cast from Random.Range(0, 4)) and
/// their names parse as Side2D names; Random lies outside them.
/// </summary>
public enum SchemeType
{
    Up,
    Bottom,
    Left,
    Right,
    Random
}
