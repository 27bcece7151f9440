/*
 * Holds the hall panel's widgets and formats the values the mediator pushes in: coins, dp,
 * balance, a coin refill countdown and the images of the band members in use. Init resets the
 * displays and builds the type-to-object map that SetBandMemberImage looks up. Update redraws the
 * countdown every frame from the stored ready time.
 */
using System;
using System.Collections.Generic;
using Mmo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a band member type with the hall object whose image shows that member.
/// </summary>
[Serializable]
public class BandMemberObjectDef
{
    public BandMemberType numberType;
    public GameObject memberObject;
}

public class HallPanelView : Panel
{
    public Button TrainingButton;
    public Button DeathButton;
    public Button DebugButton;
    public Button BandButton;
    public GameObject BandCanBeUnlocked;
    public Button ExchangeButton;
    public Text CoinNumberText;
    public Text CoinTimeText;
    public Text trainingLevelText;
    public Text DpNumberText;
    
    public GameObject BalanceGroup;
    public Text BalanceText;
    public GameObject FullCoinImage;

    public Toggle MusicToggle;

    public Button AddCoinButton;

    /// <summary>
    /// This stays at default until SetCoinReadyAt is called, and while it does, Update leaves the
    /// countdown text alone.
    /// </summary>
    private DateTime _coinReadyAt;
    private TimeSpan _timeSpan;

    public BandMemberObjectDef[] BandMemberObjects;

    private IDictionary<BandMemberType, GameObject> _bandMemberObjectsMap;

    public void Init()
    {
        
        this.SetBalanceActive(false);
        this.SetBalanceText(0);
        this.SetCoinText(0);
        this.SetDpText(0);
        this.SetIsMaxCoin(false);

        // Build the lookup once; SetBandMemberImage throws for a type missing from
        // BandMemberObjects.
        _bandMemberObjectsMap = CollectionUtils.ToMap(BandMemberObjects, 
            item => item.numberType,
            item => item.memberObject);
    }

    void Update()
    {
        if (_coinReadyAt != default)
        {
            // Only the minute and second components are shown, so 1h 2m 5s left prints "02:05",
            // and a time already passed clamps to "00:00".
            _timeSpan = _coinReadyAt - DateTime.Now;
            if (_timeSpan < TimeSpan.Zero)
            {
                _timeSpan = TimeSpan.Zero;
            }
            CoinTimeText.text = string.Format("{0:00}:{1:00}", _timeSpan.Minutes, _timeSpan.Seconds);
        }
    }

    public void SetBalanceActive(bool value)
    {
        BalanceGroup.gameObject.SetActive(value);
    }

    public void SetBalanceText(object value)
    {
        // For numbers, N formatting adds group separators and two decimals, so under an English
        // culture 1234.5 gives "1,234.50", followed by a fixed suffix.
        BalanceText.text = string.Format("{0:N}元", value);
    }

    public void SetCoinText(object value)
    {
        CoinNumberText.text = string.Format("{0}", value);
    }

    public void SetDpText(object value)
    {
        DpNumberText.text = string.Format("{0}", value);
    }

    public void SetCoinReadyAt(DateTime value)
    {
        _coinReadyAt = value;
    }

    public void SetIsMaxCoin(bool value)
    {
        FullCoinImage.SetActive(value);
        // A full coin stock shows the full image and hides the countdown; otherwise the countdown
        // shows and the image is hidden.
        CoinTimeText.gameObject.SetActive(!value);
    }
    
    public void SetInUseBandMembers(IDictionary<BandMemberType, BandMember> members)
    {
        foreach (var item in members)
        {
            // A null member passes a null id, which selects the default image below.
            SetBandMemberImage(item.Key, item.Value?.resId);
        }
    }
    
    public void SetBandMemberImage(BandMemberType memberType, string resId)
    {
        var image = _bandMemberObjectsMap[memberType].GetComponent<Image>();


        int iconIndex;
       
        // The type only picks the default image: Drum gives 0, Bass or Keyboard gives 1, and any
        // other type gives 2.
        if (memberType == BandMemberType.Drum)
        {
            iconIndex = 0;
        }else if (memberType == BandMemberType.Bass || memberType == BandMemberType.Keyboard)
        {
            iconIndex = 1;
        }
        else
        {
            iconIndex = 2;
        }
        
        
        var resPath = R.paths.band_member + "/" + resId;
        
        if (resId == null)
        {
            // With no id, Drum resolves to the band_member path plus "/0010".
            resPath = string.Format("{0}/001{1}", R.paths.band_member, iconIndex);
        }
        
        var sprite = Resources.Load<Sprite>(resPath);
        // If the sprite is absent the image is left unchanged; otherwise the image resizes to the
        // sprite.
        if (sprite != null)
        {
            image.sprite = sprite;
            image.SetNativeSize();
        }
    
       
    }
}
