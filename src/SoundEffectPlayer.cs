using UnityEngine;

/// <summary>
/// Plays one AudioSource in the way its mode names.
/// </summary>
public class SoundEffectPlayer : ISoundEffect {
    public AudioSource audioSource;
    public SoundEffectPlayerMode mode = SoundEffectPlayerMode.MODE_STOPANDPLAY;

    public override void Trigger() {
        if (mode == SoundEffectPlayerMode.MODE_STOPANDPLAY) {
            audioSource.Stop();
            audioSource.Play();
        }
        else {
            audioSource.PlayOneShot(audioSource.clip);
        }
    }
}
