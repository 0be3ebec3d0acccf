//2D sound, 1 per layer
using UnityEngine;

/// <summary>
/// Declared as a global type, so it shadows UnityEngine.AudioType in files that import UnityEngine.
/// </summary>
public enum AudioType {
    Music,
    Jingle,
    Ambient,
    SoundEffect,
    LoopingSoundEffect
}
