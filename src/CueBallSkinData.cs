/// <summary>
/// Describes a skin's cost type and the gem price it requires.
/// </summary>
public class CueBallSkinData
{
    public CueBallSkinCostType m_Type;
    public float m_TargetValue;
}
