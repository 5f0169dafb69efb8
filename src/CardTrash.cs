/*
 * Trashes a dropped card only if the player can pay the gem price, and shows that price on a
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardTrash : MonoBehaviour
{
    [SerializeField] int price = 100;
    [SerializeField] Text priceText = default;

    public void OnDropCard(Card card)
    {
        if(Managers.PlayerManager.TryPayGems(price))
        {
            card.Trash();
        }
    }

    /// <summary>
    /// Runs in the editor when values change, keeping the label in step with price.
    /// </summary>
    private void OnValidate()
    {
        if(priceText != null)
        {
            priceText.text = price.ToString();
        }
    }
}
