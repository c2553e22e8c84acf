/*
 * Clips and the two audio sources, set in the Inspector, that SoundController reads. The pot and
 * hit sounds are arrays that are picked from at random.
 */
using UnityEngine;

public class SoundRefs : MonoBehaviour
{
	public AudioClip[] m_BallPotSound;
	public AudioClip[] m_BallHitSound;
	public AudioClip m_WrongMoveSound;
	public AudioClip m_LevelComplete;
	public AudioClip m_CoinCollect;
	public AudioClip m_MusicSound;
	public AudioClip m_StageCompleteSound;
	public AudioSource bgMusicAudioSource;
	public AudioSource sfxAudioSource;
}
