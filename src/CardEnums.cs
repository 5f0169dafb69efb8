/*
 * Declares the card facing states and the two bonus card kinds.
 */
using UnityEngine;
using UnityEngine.UI;

public enum CardOrientation
{
    FaceDown,
    FaceUp,
}

public enum BonusCardType
{
    Max,
    Min
}
