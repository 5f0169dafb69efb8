/*
 * Shows the bonus cards only in a daily challenge; continuing then returns to the main menu,
 * otherwise it starts the current level and closes the topmost overlay.
 */
using UnityEngine;

public class SuccessOverlay : MonoBehaviour
{

    [SerializeField]
    private GameObject bonusCardsGameObject;

    void OnEnable()
    {
        if (GameController.i.IsDailyChallenge)
        {
            bonusCardsGameObject.SetActive(true);
        }
        else
        {
            bonusCardsGameObject.SetActive(false);
        }
    }

    public void HandleContinue()
    {
        if (GameController.i.IsDailyChallenge)
        {
            Managers.NavigationManager.ShowMainMenu();
        }
        else
        {
            GameController.i.StartCurrentLevel();
            Managers.NavigationManager.DismissTopmostOverlay();
        }
    }

}
