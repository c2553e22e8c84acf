/*
 * A scene holder of inspector-set references. When the scene has none, Instance creates one whose
 * fields are all null.
 */
using UnityEngine;

public class GameRefs : Singleton<GameRefs>
{
    public GameControllerRefs gameControllerRefs;
    public GamePlayViewRefs gamePlayViewRefs;
    public SoundRefs soundRefs;
    public ViewRefs viewRefs;
    public BackgroundView m_BackgroundView;
    public ParticleSystem confetti;
}
