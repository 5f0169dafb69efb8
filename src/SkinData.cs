using UnityEngine;

/// <summary>
/// The card sprites of one skin.
/// </summary>
public class SkinData : ScriptableObject
{
    public Sprite faceDownImage;
    public Sprite positiveImage;
    public Sprite negativeImage;
    public Sprite minBonusImage;
    public Sprite midBonusImage;
    public Sprite maxBonusImage;
}
