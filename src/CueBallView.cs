/*
 * Changes how a cue ball looks while it moves. While the skin with index 1 is equipped,
 * MovementStarted swaps in the glow material, and MovementEnded restores the material given to or
 * read in the constructor. It also shows or hides the trail lines and points them against the
 * direction of travel.
 */
using UnityEngine;


public class CueBallView
{
    private CueBallRefs m_BallRefs;
    private Material m_BallMaterail;
    private int m_whiteBallIndex=1;

    public CueBallView(CueBallRefs cueballRefs, Material cueballMaterial)
    {
        m_BallRefs = cueballRefs;
        m_BallMaterail = cueballMaterial;
    }

    public CueBallView(CueBallRefs cueballRefs)
    {
        m_BallRefs = cueballRefs;
        m_BallMaterail = m_BallRefs.ballMeshRenderer.sharedMaterial;
    }

    public void MovementStarted(Vector3 direction,bool showLines=true)
    {
        if (Singleton<CueBallSkins>.Instance.CurrentSelectedBall == m_whiteBallIndex)
        {
            m_BallRefs.ballMeshRenderer.sharedMaterial = m_BallRefs.m_GlowMaterial;
        }

        this.m_BallRefs.m_TrailLinesParticle.gameObject.SetActive(showLines);
        
        UpdateMovementDirection(direction);
    }

    public void UpdateMovementDirection(Vector3 direction)
    {

        // LookRotation of the negated direction points the particles backward, so a ball moving
        // along +Z gets lines facing -Z.
        Vector3 ParticalDirection = Quaternion.LookRotation(-direction).eulerAngles;
        this.m_BallRefs.m_TrailLinesParticle.eulerAngles = ParticalDirection;
    }

    public void MovementEnded()
    {
     
            m_BallRefs.ballMeshRenderer.sharedMaterial = m_BallMaterail;
        
    }

    public void SetBallTrailState(bool state)
    {
        m_BallRefs.m_Trail.SetActive(state);
    }
}
