/*
 * Fills one row of the band book with a title icon picked by the row's type and one item per
 * member. The items are kept in member order so a cell can be fetched by column index. Each item's
 * drags go both to the row's scroller and to this object's listener, which the enclosing view
 * relays to its outer scroller, so Init must run before any drag. Clicking an item dispatches a
 * request with that item's member.
 */
using System.Collections.Generic;
using Mmo;
using Mmo.Itf;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BandBookMemberGroupView : MonoBehaviour
{
    public GameObject MemberItemPrefab;
    public GameObject MemberGroup;
    
    public GameObject Title;
    
    [SerializeField]
    public List<BandTypeTitleDef> BandTypeTitleDefs;

    public ScrollRect MemberScroller;
    
    /// <summary>
    /// Index i holds the item created for members[i], and GetListElement and the outer column
    /// lookup depend on this order.
    /// </summary>
    private List<GameObject> _memberObjects = new List<GameObject>();


    public EventTriggerListener meListener;

    public readonly IEventDispatcher eventDispatcher = new EventDispatcher();

    public void Init(){
        meListener = EventTriggerListener.Get(gameObject);
        
    }

    public GameObject GetListElement(int index)
    {
        if (index >-1 && index < _memberObjects.Count)
        {
            return _memberObjects[index];
        }
    
        return null;
    }
    
    public void SetMembers(BandBookRow row)
    {
        Sprite s = null;
        // There is no break, so when several defs share the row's type the last one wins; with no
        // match the title keeps its current sprite.
        foreach (BandTypeTitleDef def in BandTypeTitleDefs)
        {
            if (row.type == def.numberType)
            {
                s = def.Icon;
            }
        }
        
        if (s != null)
        {
            Title.GetComponent<Image>().sprite = s;
            // The title takes the sprite's own pixel rect, so a 120x40 sprite gives a 120x40
            // title.
            Title.GetComponent<RectTransform>().sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }


        GuiUtils.DestroyChildren(MemberGroup);

        _memberObjects.Clear();
        List<BandMember> members = row.members;
        foreach (BandMember member in members)
        {
            GameObject memberObject = GameObject.Instantiate(MemberItemPrefab, MemberGroup.transform);

            _memberObjects.Add(memberObject);
            
            var memberView = memberObject.GetComponent<BandBookMemberItemView>();
            
            memberView.Init();
            memberView.SetMember(member);

            EventTriggerListener listener = EventTriggerListener.Get(memberObject);
            listener.onClick +=  ( OnClickItem);
            // meListener is read when the drag happens, not when the handler is added.
            listener.onBeginDrag += delegate(GameObject go, PointerEventData data) {
                MemberScroller.OnBeginDrag(data);
                meListener.OnBeginDrag(data);
            };
            listener.onDrag += delegate(GameObject go, PointerEventData data) {
                MemberScroller.OnDrag(data);
                meListener.OnDrag(data);
            };
            listener.onEndDrag += delegate(GameObject go, PointerEventData data) {
                MemberScroller.OnEndDrag(data);
                meListener.OnEndDrag(data);
            };
        }
        
        
    }
    
    private void OnClickItem(GameObject item)
    {
    
        BandBookMemberItemView view =  item.GetComponent<BandBookMemberItemView>();
        StrangeIocUtils.GetContextDispatcher().Dispatch(NotificationType.BandNumberNextStateReq, view.data);
    
    }
}
