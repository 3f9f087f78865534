using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound and music player. Nothing is heard headless: every request is kept in History and printed
/// ("[Sound] ..."); the background music state (current piece, paused) is tracked. A second music
/// piece (playBackgroundMusic2) gets an AudioSource of its own that the caller may stop.
/// </summary>
public class SoundController : Singleton<SoundController>
{
	private const int BUTTON_SOUND = 0;
	private const int ENVIRONMENT_SOUND = 42;

	public List<string> History = new List<string>();

	public int currentMusic = -1;
	public bool isMusicPaused;

	private List<AudioSource> otherMusic = new List<AudioSource>();

	protected override void Awake()
	{
		base.Awake();
		if (transform.parent == null)
		{
			DontDestroyOnLoad(gameObject);
		}
	}

	private void Record(string what)
	{
		History.Add(what);
		Debug.Log("[Sound] " + what);
	}

	public void playSound(int id)
	{
		Record("sound " + id);
	}

	public void playButtonSound()
	{
		playSound(BUTTON_SOUND);
	}

	public void playSoundCandyDrop()
	{
		playSound((int)SNDConfig.IDs.SOUND_CANDY_FALLING);
	}

	public void playEnviromentSound()
	{
		Record("environment " + ENVIRONMENT_SOUND + " (loop)");
	}

	public void playBackgroundMusic(int id, bool loop)
	{
		currentMusic = id;
		isMusicPaused = false;
		Record("music " + id + (loop ? " (loop)" : string.Empty));
	}

	/// <summary>
	/// Plays a second music piece over the paused background music, looping, on its own source.
	/// </summary>
	public AudioSource playBackgroundMusic2(int id)
	{
		GameObject holder = new GameObject("Music " + id);
		holder.transform.SetParent(transform);
		AudioSource source = holder.AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>("sounds/" + id);
		source.loop = true;
		source.Play();
		otherMusic.Add(source);
		Record("music2 " + id + " (loop)");
		return source;
	}

	public bool isPlayOtherBM()
	{
		otherMusic.RemoveAll(s => s == null);
		return otherMusic.Exists(s => s.isPlaying);
	}

	public void pauseBackgroundMusic()
	{
		isMusicPaused = true;
		Record("pause music " + currentMusic);
	}

	public void resumeBackgroundMusic()
	{
		isMusicPaused = false;
		Record("resume music " + currentMusic);
	}

	/// <summary>
	/// Fades every music piece out over time seconds: the background music ends and the second
	/// pieces stop.
	/// </summary>
	public void fadeOutAllBM(float time)
	{
		Record("fade out music " + currentMusic + " in " + time + " s");
		currentMusic = -1;
		isMusicPaused = false;
		foreach (AudioSource source in otherMusic)
		{
			if (source != null)
			{
				source.Stop();
			}
		}
	}
}
