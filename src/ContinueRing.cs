/*
 * Drains a radial image fill from full to empty over timerDuration seconds each time the object is
 * enabled, playing the attached audio if sounds are on, then raises timerFinishedEvent. When the
 * player has fewer gems than the second chance price, the ring shows empty at once and the event
 * is not raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ContinueRing : MonoBehaviour
{

    [SerializeField]
    private float timerDuration = 4.0f;
    [SerializeField]
    private UnityEvent timerFinishedEvent;

    private Image image;
    private AudioSource audioSource;

    void Awake()
    {
        image = GetComponent<Image>();
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        StartCoroutine(RunTimer());
    }

    void OnDisable()
    {
        // Stops the sound if the object is disabled mid-countdown.
        audioSource.Stop();
    }

    private IEnumerator RunTimer()
    {
        if (Managers.PlayerManager.GemCount.Value < GameController.SecondChancePrice)
        {
            image.fillAmount = 0.0f;
            yield break;
        }

        if (Managers.PlayerManager.SoundsOn.Value)
        {
            audioSource.Play();
        }

        image.fillAmount = 1.0f;

        // Example: with the default 4 seconds, speed is 0.25 per second, so the fill reaches half
        // at about 2 seconds.
        float speed = 1.0f / timerDuration;
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            image.fillAmount = 1.0f - progress;
            progress += Time.deltaTime * speed;
            yield return null;
        }

        image.fillAmount = 0.0f;

        audioSource.Stop();

        timerFinishedEvent?.Invoke();
    }
}
