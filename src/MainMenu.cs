/*
 * Shows and hides the main menu panel. Show activates the object, makes the CanvasGroup fully
 * opaque and, after an optional delay, plays the UIElementGroup entry animation; Start calls it
 * with no delay. Dismiss plays the exit animation outward from a chosen group, waits fadeOutDelay,
 * fades alpha to zero over fadeOutDuration and then deactivates the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : MonoBehaviour
{

    [SerializeField]
    private float elementsDelay = 0.15f;
    [SerializeField]
    private float fadeOutDuration = 0.15f;
    [SerializeField]
    private float fadeOutDelay = 0.3f;

    private UIElementGroup elementGroup;
    private CanvasGroup canvasGroup;

    void Awake()
    {
        elementGroup = GetComponent<UIElementGroup>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        Show(false);
    }

    public void Show(bool delayElements = true)
    {
        gameObject.SetActive(true);

        StartCoroutine(ShowRoutine(delayElements));
    }

    private IEnumerator ShowRoutine(bool delayElements)
    {
        // Resets alpha because a previous Dismiss leaves it at zero.
        canvasGroup.alpha = 1.0f;

        if (delayElements)
        {
            yield return new WaitForSeconds(elementsDelay);
        }

        elementGroup.PlayEntryAnimation();
    }

    public void Dismiss(int fromGroupIndex)
    {
        StartCoroutine(DismissRoutine(fromGroupIndex));
    }

    private IEnumerator DismissRoutine(int fromGroupIndex)
    {
        elementGroup.PlayExitAnimation(fromGroupIndex);

        yield return new WaitForSeconds(fadeOutDelay);

        yield return FadeRoutine(1.0f, 0.0f, fadeOutDuration);

        // Deactivated only after the fade completes, since deactivating the object stops its
        // running coroutines.
        gameObject.SetActive(false);
    }

    private IEnumerator FadeRoutine(float fromAlpha, float toAlpha, float duration)
    {
        float speed = 1.0f / duration;
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            canvasGroup.alpha = Mathf.Lerp(fromAlpha, toAlpha, progress);
            progress += Time.deltaTime * speed;
            yield return null;
        }

        // Sets the exact target, since the loop may end before progress reaches 1.
        canvasGroup.alpha = toAlpha;
    }

}
