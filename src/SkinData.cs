using UnityEngine;

/// <summary>
/// The card sprites of one skin.
/// </summary>
public class SkinData : ScriptableObject
{
    public Sprite faceUpImage;
    public Sprite positiveImage;
    public Sprite negativeImage;
    public Sprite minBonusImage;
    public Sprite midBonusImage;
    public Sprite maxBonusImage;
}
