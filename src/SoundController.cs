/*
 * Holds music and sound-effect on/off flags, saves them through DatabaseManager and plays clips
 * from the SoundRefs fetched by Initialize. Initialize has to run before any play or stop call,
 * because refs stays null until then. Setting MusicState saves both flags and then starts or stops
 * the looping music at once.
 */
using UnityEngine;

public class SoundController : Singleton<SoundController> {
	SoundRefs refs;
	bool musicState = true;
	bool soundState = true;

	public bool MusicState {
		get {
			return musicState;
		}
		set {
			musicState = value;
			SaveState ();
			PlayMusic (Music.Up);
		}
	}

	public bool SoundState {
		get {
			return soundState;
		}
		set {
			soundState = value;
			SaveState ();
		}
	}

	public void Initialize () {
		refs = GameRefs.Instance.soundRefs;
	}

	public void SaveState () {
		DatabaseManager.SetBool ("MusicState", musicState);
		DatabaseManager.SetBool ("SoundState", soundState);
	}

	public void LoadState ()
	{
		soundState = DatabaseManager.GetBool ("SoundState", true);
		// soundState goes straight into the field, but MusicState goes through its setter, so both
		// loaded flags are saved and music starts or stops. The sound flag is loaded first so that
		// save writes the loaded value.
		MusicState = DatabaseManager.GetBool ("MusicState", true);
	}

	public void PlaySfx (Sfx type, float volume = 1, float pitch = 1)
	{
		if (soundState) {
			// Volume and pitch are set on the one shared source and stay until the next PlaySfx
			// call changes them.
			refs.sfxAudioSource.volume = volume;
			refs.sfxAudioSource.pitch = pitch;
			refs.sfxAudioSource.PlayOneShot (GetSfxAudioClip (type));
		}
	}

	AudioClip GetSfxAudioClip (Sfx type)
	{
		switch (type) {
		case Sfx.BallHit:
			return GetBallHitSound ();
		case Sfx.BallPot:
			return GetBallPodSound ();
		case Sfx.Coin:
			return refs.m_CoinCollect;
		case Sfx.WrongMove:
			return refs.m_WrongMoveSound;
		case Sfx.LevelComplete:
			return refs.m_LevelComplete;
		case Sfx.StageComplete:
			return refs.m_StageCompleteSound;
		}
		// Any Sfx value not listed above yields null.
		return null;
	}

	public void StopSfx ()
	{
		refs.sfxAudioSource.Stop ();
	}

	private AudioClip GetBallPodSound ()
	{
		// The int overload of Random.Range excludes its upper bound, so a length of 3 picks index
		// 0, 1 or 2.
		return refs.m_BallPotSound [Random.Range (0, refs.m_BallPotSound.Length)];
	}

	private AudioClip GetBallHitSound ()
	{
		return refs.m_BallHitSound [Random.Range (0, refs.m_BallHitSound.Length)];
	}

	public void PlayMusic (Music type)
	{
		if (musicState) {
			refs.bgMusicAudioSource.clip = GetMusicAudioClip (type);
			refs.bgMusicAudioSource.loop = true;
			refs.bgMusicAudioSource.Play ();
		} else {
			refs.bgMusicAudioSource.Stop ();
		}
	}

	AudioClip GetMusicAudioClip (Music type)
	{
		// The type is ignored, so every Music value gets the same clip.
		return refs.m_MusicSound;
	}
}
