/*
 * Names the overlay screens and the sound effect categories used by the game.
 */
using UnityEngine;

[System.Serializable]
public enum OverlayType
{
    Pause,
    Success,
    Failure,
    Instructions,
    Shop,
    Settings,
    Debug
}

[System.Serializable]
public enum SoundType
{
    Button,
    Success,
    Failure,
    CardPlayed,
    Stars,
    Purchase,
}
