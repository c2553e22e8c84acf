/*
 * A plain holder of a table's colors and a special-table flag, with no logic.
 */
using UnityEngine;

public class TableColors
{
    public bool m_SpecialTable;
    public Color m_TruffColor;
    public Color m_InnerBorderColor;
    public Color m_OuterBorderColor;
    public Color m_PocketTruffColor;
}
