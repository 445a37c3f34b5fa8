/*
 * Plays clips through this object's AudioSource. Each volume is multiplied by the global
 * MSound.volume. PlayOneShot lets sounds overlap, and PlayAtPoint plays from a temporary source at
 * a world position.
 */
using UnityEngine;

 [RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{

    public static SoundPlayer Instance;

    AudioSource au;
    void Awake()
    {
        // The last instance to wake becomes Instance.
        Instance = this;
    }
    void Start()
    {
        au = GetComponent<AudioSource>();
        au.playOnAwake = false;

    }

    void Update()
    {
    }
    public void Play(AudioClip clip)
    {
        au.PlayOneShot(clip, MSound.volume);
    }
    public void Play(AudioClip clip, float volume)
    {
        // A volume of 0.5 with a global volume of 0.8 plays at 0.4.
        au.PlayOneShot(clip, volume*MSound.volume);
    }
    public void PlayAtPoint(AudioClip clip, Vector3 point)
    {
        AudioSource.PlayClipAtPoint(clip, point, MSound.volume);
    }
    public void PlayAtPoint(AudioClip clip, float volume, Vector3 point)
    {
        AudioSource.PlayClipAtPoint(clip, point, volume*MSound.volume);
    }
}
