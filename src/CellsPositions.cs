/// <summary>
/// Holds a parsed grid as width, height and two arrays indexed [column, row]. CellsPositionsValue
/// fills only one of them, so the other is null. The properties hand out the arrays themselves, so
/// writes through them change this object's grid.
/// </summary>
public class CellsPositions
{
    int m_width;
    int m_height;
    readonly PieceType[,] m_pieces;
    readonly CellModifierType[,] m_modifiers;

    public CellsPositions(int width, int height, PieceType[,] pieces, CellModifierType[,] modifiers)
    {
        m_width = width;
        m_height = height;
        m_pieces = pieces;
        m_modifiers = modifiers;
    }

    public int Width
    {
        get{
            return m_width;
        }
    }

    public int Height
    {
        get
        {
            return m_height;
        }
    }

    public PieceType[,] Pieces
    {
        get
        {
            return m_pieces;
        }
    }

    public CellModifierType[,] Modifiers
    {
        get
        {
            return m_modifiers;
        }
    }
}
