public enum SoundEffectPlayerMode
{
    /// <summary>
    /// Values are 0 and 1 in declaration order, so reordering changes stored numbers.
    /// </summary>
    MODE_STOPANDPLAY, //stop the sound if it crackles and play it again
    MODE_ONESHOT, //don't interrupt the playing sound
}
