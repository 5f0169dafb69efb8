/*
 * Keeps a text label in step with the player's gem count and briefly pulses this object's scale
 * whenever the count changes. ResetText is subscribed before the initial refresh and Highlight
 * only after it, so enabling shows the count without a pulse. Both handlers are removed on disable
 * only while Managers reports active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GemsBox : MonoBehaviour
{

    [SerializeField]
    private Text valueText;
    [SerializeField]
    private float highlightDuration = 0.2f;

    void OnEnable()
    {
        Managers.PlayerManager.GemCount.OnChanged += ResetText;

        ResetText();

        Managers.PlayerManager.GemCount.OnChanged += Highlight;
    }

    void OnDisable()
    {
        if (Managers.IsActive)
        {
            Managers.PlayerManager.GemCount.OnChanged -= ResetText;
            Managers.PlayerManager.GemCount.OnChanged -= Highlight;
        }
    }

    private void ResetText()
    {
        valueText.text = Managers.PlayerManager.GemCount.Value.ToString();
    }

    private void Highlight()
    {
        // Each change starts its own routine, so rapid changes run pulses side by side.
        StartCoroutine(HighlightRoutine());
    }

    private IEnumerator HighlightRoutine()
    {
        Vector3 maxScale = new Vector3(1.15f, 1.15f, 1.0f);

        // Example: with the default 0.2 seconds, speed is 5 per second, so scale peaks at 1.15
        // near 0.1 seconds and is back near 1 by 0.2.
        float speed = 1.0f / highlightDuration;
        float progress = 0.0f;
        // Scale rises to 1.15 over the first half and returns to 1 in the second.
        while (progress < 1.0f)
        {
            if (progress < 0.5f)
            {
                float alpha = progress * 2.0f;
                transform.localScale = Vector3.Lerp(Vector3.one, maxScale, alpha);
            }
            else
            {
                float alpha = (progress - 0.5f) * 2.0f;
                transform.localScale = Vector3.Lerp(maxScale, Vector3.one, alpha);
            }

            progress += Time.deltaTime * speed;
            yield return null;
        }

        // Sets the exact end scale, since the loop may stop before progress reaches 1.
        transform.localScale = Vector3.one;
    }
}
