using System.Collections.Generic;

/// <summary>
/// The cards of one level, stacked in list order.
/// </summary>
public class LevelData
{
    public List<CardData> cards;

    public CardData GetCardDataByIndex(int index)
    {
        return cards.Find(card => card.index == index);
    }
}
