using UnityEngine;

/// <summary>
/// The music player: the first one lives on across scenes, later ones remove themselves.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MMusic : MonoBehaviour
{
	public static MMusic Instance;

	private static float _volume = 1;

	/// <summary>
	/// Also sets the volume of the music playing now.
	/// </summary>
	public static float volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			if (Instance)
				Instance.GetComponent<AudioSource>().volume = value;
		}
	}

	void Awake()
	{
		if (!Instance)
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}
	}

	public void play()
	{
		var source = GetComponent<AudioSource>();
		source.loop = true;
		source.volume = _volume;
		source.Play();
	}
}
