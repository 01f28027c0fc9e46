using UnityEngine;

/// <summary>
/// Persistent sound singleton for the buttons' clicks and the level result's stars. It plays only
/// while soundOn, which the menus switch together with AudioListener.volume.
/// </summary>
public class SoundManager : MonoBehaviour
{
  public static SoundManager instance;
  public bool soundOn = true;
  public AudioClip[] clips;
  private AudioSource audioSource;

  private void Awake()
  {
    instance = this;
    DontDestroyOnLoad(gameObject);
    audioSource = GetComponent<AudioSource>();
  }

  public void Play(string clipName, float volume, float pitch)
  {
    if (!soundOn)
    {
      return;
    }
    foreach (AudioClip clip in clips)
    {
      if (clip.name == clipName)
      {
        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, volume);
      }
    }
  }
}
