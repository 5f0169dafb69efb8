/*
 * Makes a UI element accept dropped cards. At Start it registers Drop, PointerEnter and
 * PointerExit handlers on the required EventTrigger. The image turns half-transparent while a card
 * that is being dragged hovers over it, and a dropped card is passed to the serialized
 * DropCardEvent, whose listeners are set in the editor. Its owner can switch IsEnabled to stop
 * hovering and dropping.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;

[Serializable] public class DropCardEvent : UnityEvent<Card> { }

[RequireComponent(typeof(EventTrigger))]
public class CardDropTarget : MonoBehaviour
{
    [SerializeField] Image image = default;
    [SerializeField] DropCardEvent dropCardEvent = default;


    #region MonoBehaviour messages

    private void Start()
    {
        EventTrigger trigger = GetComponent<EventTrigger>();

        var dropEntry = new EventTrigger.Entry();
        dropEntry.eventID = EventTriggerType.Drop;
        dropEntry.callback.AddListener(OnDrop);
        trigger.triggers.Add(dropEntry);

        var enterEntry = new EventTrigger.Entry();
        enterEntry.eventID = EventTriggerType.PointerEnter;
        enterEntry.callback.AddListener(OnPointerEnter);
        trigger.triggers.Add(enterEntry);

        var exitEntry = new EventTrigger.Entry();
        exitEntry.eventID = EventTriggerType.PointerExit;
        exitEntry.callback.AddListener(OnPointerExit);
        trigger.triggers.Add(exitEntry);
    }

    #endregion


    #region Public methods

    /// <summary>
    /// When this is false, the hover tint and drops are refused, but leaving the element still
    /// clears the tint.
    /// </summary>
    public bool IsEnabled = true;

    /// <summary>
    /// A card is returned only when the dragged object is a Card with IsBeingDragged set, so
    /// face-down, daily or held cards that refused to drag are ignored.
    /// </summary>
    Card GetDraggedCard(PointerEventData eventData)
    {
        if (eventData.pointerDrag == null)
        {
            return null;
        }

        var draggedCard = eventData.pointerDrag.GetComponent<Card>();

        if (draggedCard != null && draggedCard.IsBeingDragged)
        {
            return draggedCard;
        }

        return null;
    }

    public void OnPointerEnter(BaseEventData baseData)
    {
        if (!IsEnabled)
        {
            return;
        }

        var eventData = (PointerEventData)baseData;
        if (GetDraggedCard(eventData) == null)
        {
            return;
        }

        image.color = new Color(1f, 1f, 1f, 0.5f);
    }

    public void OnPointerExit(BaseEventData baseData)
    {
        // There is no IsEnabled check here, so a tint is cleared even if the target was disabled
        // while the card hovered over it.
        image.color = Color.white;
    }

    public void OnDrop(BaseEventData baseData)
    {
        if (!IsEnabled)
        {
            return;
        }

        var eventData = (PointerEventData)baseData;
        var dragCard = GetDraggedCard(eventData);
        if (dragCard == null)
        {
            return;
        }

        dropCardEvent?.Invoke(dragCard);
        // The tint is cleared after the listeners run.
        image.color = Color.white;
    }

    #endregion
}
