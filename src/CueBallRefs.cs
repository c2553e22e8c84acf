/*
 * Adds cue ball trail objects and a glow material to the shared ball references.
 */
using UnityEngine;

public class CueBallRefs : BallRefs
{
    public GameObject m_Trail;
    public Transform m_TrailLinesParticle;


    public Material m_GlowMaterial;
}
