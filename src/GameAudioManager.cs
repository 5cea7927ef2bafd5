using UnityEngine;

/// <summary>
/// Plays the game's sounds by clip name from Resources "Audio/". Despite its name, PlayBGM is what
/// every caller uses for short effects (clicks, hurts, voices, jingles); no caller names a music
/// clip, so every clip plays once on the effects source. The music source holds the player's music
/// switch. Both live on a GameObject "GameAudioManager" made on first use and kept across scenes;
/// the two switches are kept in the local settings file (LocalSaveService), so they hold across runs.
/// </summary>
public static class GameAudioManager
{
	private static AudioSource music;
	private static AudioSource effects;

	/// <summary>
	/// True mutes the sound effects (the callers set it to !playerInfo.sound).
	/// </summary>
	public static bool SoundLock
	{
		get { return LocalSaveService.SoundLock; }
		set
		{
			LocalSaveService.SoundLock = value;
			Ensure();
			effects.mute = value;
		}
	}

	public static void PlayBGM(string clip)
	{
		Ensure();
		effects.PlayOneShot(Resources.Load<AudioClip>("Audio/" + clip));
	}

	/// <summary>
	/// Applies the player's saved music switch (PlayerInfo.music, true = on) to the settings file,
	/// whose change the music source follows.
	/// </summary>
	public static void UpdateBGMVolume()
	{
		PlayerInfo playerInfo = LocalDataService.GetPlayerInfo();
		if (playerInfo == null)
			return;
		Ensure();
		LocalSaveService.MusicLock = !playerInfo.music;
	}

	private static void FollowMusicLock()
	{
		music.mute = LocalSaveService.MusicLock;
	}

	private static void Ensure()
	{
		// A destroyed object compares equal to null, so the sources are made again after one.
		if (effects != null && music != null)
			return;
		GameObject owner = new GameObject("GameAudioManager");
		Object.DontDestroyOnLoad(owner);
		music = owner.AddComponent<AudioSource>();
		music.mute = LocalSaveService.MusicLock;
		effects = owner.AddComponent<AudioSource>();
		effects.mute = LocalSaveService.SoundLock;
		LocalSaveService.OnMusicLockChange -= FollowMusicLock;
		LocalSaveService.OnMusicLockChange += FollowMusicLock;
	}
}
