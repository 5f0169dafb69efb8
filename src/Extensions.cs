/*
 * Adds RectTransform helpers that return the four world-space corners as a new array and the
 * center as the mean of those corners.
 */
using UnityEngine;

public static class Extensions
{

    public static Vector3[] GetWorldCorners(this RectTransform rectTransform)
    {
        Vector3[] result = new Vector3[4];
        rectTransform.GetWorldCorners(result);
        return result;
    }

    public static Vector3 GetWorldCenter(this RectTransform rectTransform)
    {
        Vector3[] worldCorners = rectTransform.GetWorldCorners();
        Vector3 worldCenter = Vector3.zero;
        foreach (Vector3 worldCorner in worldCorners)
        {
            worldCenter += worldCorner;
        }
        // Averaging the four corners gives the midpoint even when the rect is rotated or scaled.
        return worldCenter / worldCorners.Length;
    }

}
