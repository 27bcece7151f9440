/*
 * Renders one band member cell: an icon loaded from resources by the member's id, one of three
 * state markers, and an unlock hint chosen by the member's unlock type. The member is kept in
 * data, which the row view reads when the cell is clicked.
 */
using Mmo;
using Mmo.Itf;
using UnityEngine;
using UnityEngine.UI;

public class BandBookMemberItemView : MonoBehaviour
{
    public RawImage IconImage;
    public GameObject CanBeUnlocked;
    public GameObject DoNotUnlock;
    public GameObject InUse;

    public BandMember data;

    public Text LockedText;

    public EventTriggerListener meListener;
    public void Init()
    {
        meListener = EventTriggerListener.Get(gameObject);
        InUse.SetActive(false);
        CanBeUnlocked.SetActive(false);
        DoNotUnlock.SetActive(false);
    }

    public void SetMember(BandMember member)
    {
        data = member;

        var resId = member.resId;

        // Members that cannot be unlocked show a fixed placeholder icon id instead of their own.
        if (member.state == BandMemberState.DoNotUnlock)
        {
            resId = "0000";
        }
            
        
        
        var texture = Resources.Load<Texture>(R.paths.band_member_icon + "/" + resId);
        
        // If the resource is missing, the previous texture stays in place.
        if (texture != null)
        {
            IconImage.texture = texture;
        }
        
        SetState(member.state);
        // These checks are independent; if the unlock type matches none of them, LockedText keeps
        // whatever it showed before.
        if (member.def.unlockType == (int)BandMemberUnlockType.PassLevel)
        {
            LockedText.text = string.Format("第{0}关解锁", member.def.unlockParam);
        }
        if (member.def.unlockType == (int)BandMemberUnlockType.Ad)
        {
            LockedText.text = string.Format("观看{0}个广告", member.def.unlockParam);
        }
        if (member.def.unlockType == (int)BandMemberUnlockType.SuccessTime)
        {
            LockedText.text = string.Format("一猜到底通关{0}次", member.def.unlockParam);
        }
    }


    public void SetState(BandMemberState state)
    {
        
        // All markers are cleared first so at most one is visible; an unlisted state leaves all
        // three hidden.
        InUse.SetActive(false);
        CanBeUnlocked.SetActive(false);
        DoNotUnlock.SetActive(false);
        
        
        switch (state)
        {
            case BandMemberState.DoNotUnlock: 
                DoNotUnlock.SetActive(true);
                break;
            case BandMemberState.CanBeUnlocked: 
                CanBeUnlocked.SetActive(true);
                break;
            case BandMemberState.InUse: 
                InUse.SetActive(true);
                break;
            default:
                break;
        }
    }
    

}
