/// <summary>
/// Board piece of a CellsPositions grid; "00" in the text stands for Free.
/// </summary>
public enum PieceType
{
    Free
}
