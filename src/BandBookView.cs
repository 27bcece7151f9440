/*
 * Builds the band book as one row view per book row, kept in _itemObjects in row order. Each row's
 * drag events are relayed to GroupScrollRect so that dragging inside a row also scrolls the list
 * of rows. UpdateMember then refreshes a single cell in place by its row and column index.
 */
using System.Collections.Generic;
using Mmo;
using Mmo.Itf;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BandBookView : Panel
{
    
    public GameObject MemberGroupPrefab;
    public GameObject SheetGroup;
    public GameObject ScrollerViewport;
    public ScrollRect GroupScrollRect;

    
    public List<GameObject> _itemObjects = new List<GameObject>();
    
    
    
    public void Init()
    {
       
    }
 
    public void SetBandBook(BandBook bandBook)
    {
        GuiUtils.DestroyChildren(SheetGroup);
        _itemObjects.Clear();
        
        foreach (BandBookRow row in bandBook.rows)
        {
            
            GameObject itemObject = GameObject.Instantiate(MemberGroupPrefab, SheetGroup.transform);
            
            _itemObjects.Add(itemObject);

            var view = itemObject.GetComponent<BandBookMemberGroupView>();
            // Init must run before the subscriptions below because it creates the listener they
            // attach to.
            view.Init();
            
            view.meListener.onBeginDrag += delegate(GameObject go, PointerEventData data) {
                GroupScrollRect.OnBeginDrag(data);
            };
            view.meListener.onDrag += delegate(GameObject go, PointerEventData data) {
                GroupScrollRect.OnDrag(data);
            };
            view.meListener.onEndDrag += delegate(GameObject go, PointerEventData data) {
                GroupScrollRect.OnEndDrag(data);
            };
            
            view.SetMembers(row);
        }
    }

    public void UpdateMember(BandMember member)
    {
        var rIndex = member.rowIndex;
        var cIndex = member.columnIndex;

        // The member is located by position in the current book: rowIndex 1 and columnIndex 2 pick
        // the third item of the second row.
        var groupView = _itemObjects[rIndex].GetComponent<BandBookMemberGroupView>();
        var memberView = groupView.GetListElement(cIndex).GetComponent<BandBookMemberItemView>();
        
        memberView.SetMember(member);
    }
}
