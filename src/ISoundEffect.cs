/*
 * Abstract component exposing only Trigger, which callers invoke to fire it.
 */
using UnityEngine;

public abstract class ISoundEffect : MonoBehaviour {
    public abstract void Trigger();
}
