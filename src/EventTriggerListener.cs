/*
 * Attaches code callbacks to a GameObject's UI events without inspector setup. Get returns the
 * listener already on the object or adds one. Each pointer, selection and drag override then calls
 * its matching delegate field when it is set, passing the object and, for down, up and drag
 * events, the event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Runtime.Serialization.Formatters;

public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void PointerEventDataDelegate(GameObject go, PointerEventData eventData);
    /// <summary>
    /// Each handler is a single delegate field, so assigning with = replaces any earlier callback;
    /// += chains them.
    /// </summary>
    public VoidDelegate onClick;
    public PointerEventDataDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public PointerEventDataDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;

    public PointerEventDataDelegate onBeginDrag;
    public PointerEventDataDelegate onDrag;
    public PointerEventDataDelegate onEndDrag;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        // Repeated Get calls on one object share one listener.
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public static EventTriggerListener Get(Transform go)
    {
        return Get(go.gameObject);
    }

    /// <summary>
    /// None of these overrides call the base method, so entries in the inherited triggers list are
    /// not run for these events.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData) 
    {
        if (onClick != null) onClick(gameObject);
    }
    public override void OnPointerDown(PointerEventData eventData) 
    {
        if (onDown != null) onDown(gameObject, eventData);
    }
    public override void OnPointerEnter(PointerEventData eventData) 
    {
        if (onEnter != null) onEnter(gameObject);
    }
    public override void OnPointerExit(PointerEventData eventData) 
    {
        if (onExit != null) onExit(gameObject);

    }
    public override void OnPointerUp(PointerEventData eventData) 
    {
        if (onUp != null) onUp(gameObject, eventData);
    }
    public override void OnSelect(BaseEventData eventBaseData)
    {
        if (onSelect != null) onSelect(gameObject);
    }
    public override void OnUpdateSelected(BaseEventData eventBaseData)
    {
        if (onUpdateSelect != null) onUpdateSelect(gameObject);
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null) onBeginDrag(gameObject, eventData);
    }
    public override void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null) onDrag(gameObject, eventData);
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(gameObject, eventData);
    }
}
