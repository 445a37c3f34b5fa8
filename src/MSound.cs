using UnityEngine;

/// <summary>
/// A sound effect: plays its AudioSource's clip at the app-wide effects volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MSound : MonoBehaviour
{
	public static float volume = 1;

	public void play()
	{
		var source = GetComponent<AudioSource>();
		source.volume = volume;
		source.Play();
	}

	public void stop()
	{
		GetComponent<AudioSource>().Stop();
	}
}
