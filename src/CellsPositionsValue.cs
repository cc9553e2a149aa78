/*
 * Parses an XML grid into a CellsPositions. The root element's text holds one grid row per line as
 * space-separated tokens. A mode attribute equal to "modifiers" selects a modifier grid; any other
 * value or no attribute selects a piece grid, and only that array is allocated. Each token is
 * passed through the abbreviation helpers and then parsed as an enum.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using dorridor;

internal class CellsPositionsValue : Config.Value<CellsPositions>
{
    public override void Deserialize(string text)
    {
        XDocument xDocument = XDocument.Parse(text);
        XElement rootNode = xDocument.Root;
        // Carriage returns and tabs are stripped so that Windows line endings and indentation
        // leave only '\n' and ' ' as separators; blank lines are then dropped by the split below.
        string gridText = rootNode.Value.Trim().Replace("\r", string.Empty).Replace("\t", string.Empty);
        bool isModifiers = rootNode.Attribute("mode") != null && rootNode.Attribute("mode").Value == "modifiers";

        // split in lines
        var lines = gridText.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        // Width is taken from the first text line only; every row is written by token position j,
        // so each row is expected to have that many tokens.
        int width = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList().Count;
        int height = lines.Count;

        PieceType[,] pieces = null;
        CellModifierType[,] modifiers = null;

        if (isModifiers)
        {
            modifiers = new CellModifierType[width, height];
        }
        else
        {
            pieces = new PieceType[width, height];
        }

        int hIndex = 0;
        // Lines are read from last to first, so the bottom text line becomes row 0. With three
        // lines, i = 2 fills hIndex 0 and i = 0 fills hIndex 2.
        for (int i = height - 1; i >= 0; i--)
        {
            var cells = lines[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (int j = 0; j < cells.Count; j++)
            {
                string str = cells[j].Trim();
                if (isModifiers)
                {
                    CellModifierType cellModifierType = CellModifierType.Standard;
                    // The parsed flag is ORed onto Standard, so a modifier cell always carries the
                    // Standard bits plus whatever the token names.
                    cellModifierType |= EnumUtility.ParseEnum<CellModifierType>(CellModifierTypeUtils.RestoreCellModifierNameFromAbbreviation(str));
                    modifiers[j, hIndex] = cellModifierType;
                }
                else
                {
                    PieceType cellType = EnumUtility.ParseEnum<PieceType>(PieceTypeUtils.RestorePieceNameFromAbbreviation(str));
                    pieces[j, hIndex] = cellType;
                }
            }
            hIndex++;
        }

        m_value = new CellsPositions(width, height, pieces, modifiers);
    }
}
