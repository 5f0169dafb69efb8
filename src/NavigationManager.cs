using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the main menu and the overlays, each new overlay over the ones already shown.
/// </summary>
public class NavigationManager : MonoBehaviour
{
    [SerializeField] MainMenu mainMenu = default;
    /// <summary>
    /// One overlay per OverlayType, in the enum's order.
    /// </summary>
    [SerializeField] List<GameObject> overlays = default;

    readonly Stack<GameObject> shownOverlays = new Stack<GameObject>();

    public void ShowOverlay(OverlayType overlayType)
    {
        var overlay = overlays[(int)overlayType];
        overlay.transform.SetAsLastSibling();
        overlay.SetActive(true);
        shownOverlays.Push(overlay);
    }

    public void DismissTopmostOverlay()
    {
        if (shownOverlays.Count > 0)
        {
            shownOverlays.Pop().SetActive(false);
        }
    }

    public void ShowMainMenu()
    {
        while (shownOverlays.Count > 0)
        {
            DismissTopmostOverlay();
        }

        mainMenu.Show();
    }
}
