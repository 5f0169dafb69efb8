/*
 * Restores the button's original sprite and clickability on each enable, then swaps to the
 * disabled sprite and blocks clicks if the player lacks gems for a second chance.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecondChanceContinueButton : MonoBehaviour
{

    [SerializeField]
    private Sprite disabledImage;

    private Image image;
    private Sprite initialImage;
    private Button button;

    void Awake()
    {
        image = GetComponent<Image>();
        // Captured once so OnEnable can undo a previous Disable.
        initialImage = image.sprite;
        button = GetComponent<Button>();
    }

    void OnEnable()
    {
        image.sprite = initialImage;
        button.interactable = true;

        if (Managers.PlayerManager.GemCount.Value < GameController.SecondChancePrice)
        {
            Disable();
        }
    }

    public void Disable()
    {
        image.sprite = disabledImage;
        button.interactable = false;
    }

}
