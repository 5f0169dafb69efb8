/*
 * Plain value record of a card's index, position and value.
 */
using UnityEngine;

public struct CardData
{
    public int index;
    public float x;
    public float y;
    public CardValue value;
}
