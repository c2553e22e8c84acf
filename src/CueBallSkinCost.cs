/// <summary>
/// A skin's price rule with its saved state.
/// </summary>
public class CueBallSkinCost
{
    public int m_ID;
    public CueBallSkinData m_Data;
    public float m_CurrentValue;
    public bool m_Owned;
}
