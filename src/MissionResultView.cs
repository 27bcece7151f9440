/*
 * Shows the result panel of a mission. It is a Panel whose setters the mission mediator calls to
 * choose the result sprite, the texts and the buttons. ButtonType flags are combined, and
 * SetButtonActive shows just the flagged buttons. SetResultImageSource also switches the plus-coin
 * display, so any call that sets the reward number has to come after it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mmo;

public class MissionResultView : Panel
{
    /// <summary>
    /// Each value is its own bit, so values combine with "|". For example, Next | Back is 1 | 4 =
    /// 5, and HasFlag finds each one.
    /// </summary>
    [Flags]
    public enum ButtonType
    {
        Next = 1 << 0,
        Again = 1 << 1,
        Back = 1 << 2,
        NewMission = 1 << 3,
        AddDp = 1 << 4,
        AddCoin = 1 << 5
    }

    public enum ResultType
    {
        QuestionYes,
        QuestionNo,
        MissionEnd,
        NoDp,
    }

    public Sprite ResultYesImage;
    public Sprite ResultNoImage;
    public Sprite ResultEndImage;
    public Sprite ResultNoDpImage;
    public GameObject Buttons;
    public Button NextButton;
    public Button AgainButton;
    public Button BackButton;
    public Button NewMissionButton;
    public Button AddDpButton;
    public Button AddCoinButton;
    public UnityEngine.Object ResultImage;
    public UnityEngine.Object ResultTextObject;
    public Text MissionNumberText;
    public GameObject AddCoinText;
    public GameObject YesQuestionText;
    public GameObject Title;
    public GameObject NativeAd;
    public GameObject PlusCoin;
    public GameObject PlusCoinImage;
    public Text PlusCoinText;
    
    public void Init()
    {
        PlusCoin.SetActive(false);
    }

    /// <summary>
    /// The sprite is compared by reference with ResultEndImage. The end image puts the plus-coin
    /// display in image form, and any other sprite hides the PlusCoin object.
    /// </summary>
    public void SetResultImageSource(Sprite source)
    {
        ResultImage.SetImageSource(source);
        if (source == ResultEndImage)
        {
            SetPlusCoinNumber(true);
        }
        else
        {
            PlusCoin.SetActive(false);
        }
    }

    /// <summary>
    /// true shows PlusCoinImage and hides the text, and false does the reverse. The text is always
    /// set, for example 30 gives "+30".
    /// </summary>
    public void SetPlusCoinNumber(bool imageOrNumber, int number = 0)
    {
        PlusCoinImage.SetActive(imageOrNumber);
        PlusCoinText.gameObject.SetActive(!imageOrNumber);
        PlusCoinText.text = string.Format("+{0}", number);
    }

    /// <summary>
    /// The Canvas is found through the "CanvasUI" tag. NativeAd's RectTransform is then converted
    /// to a rect with Camera.main and the AndroidScreen space type.
    /// </summary>
    public Rect GetNativeAdRect()
    {
        var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
        return NativeAd.GetComponent<RectTransform>().GetRectInCanvas(canvas, Camera.main, Mmo.GuiUtils.SpaceType.AndroidScreen);
    }

    public void SetAddCoinTextActive(bool active)
    {
        AddCoinText.gameObject.SetActive(active);
    }

    public void SetAddCoinNumberText(string value)
    {
        AddCoinText.SetChildText(value);
    }

    public void SetYesQuestionTextActive(bool active)
    {
        YesQuestionText.gameObject.SetActive(active);
    }

    public void SetYesQuestionNumberText(string value)
    {
        YesQuestionText.SetChildText(value);
    }

    public void SetTitleActive(bool value)
    {
        Title.gameObject.SetActive(value);
    }

    /// <summary>
    /// Skin 0 shows the title and skin 1 hides it. Any other id leaves the title as it was.
    /// </summary>
    public void SetSkinId(int skinId)
    {
        if (skinId == 0)
        {
            Title.gameObject.SetActive(true);
        }
        else if (skinId == 1)
        {
            Title.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A null value sets the text to null, through the "?." operator.
    /// </summary>
    public void SetMissionNumber(object value)
    {
        MissionNumberText.text = value?.ToString();
    }

    /// <summary>
    /// Every child of Buttons is hidden first, so a button left on by an earlier call stays hidden
    /// unless opts includes it.
    /// </summary>
    public void SetButtonActive(ButtonType opts)
    {
        for (int i = 0; i < Buttons.transform.childCount; i++)
        {
            Buttons.transform.GetChild(i).gameObject.SetActive(false);
        }

        if (opts.HasFlag(ButtonType.Next))
        {
            NextButton.gameObject.SetActive(true);
        }

        if (opts.HasFlag(ButtonType.Again))
        {
            AgainButton.gameObject.SetActive(true);
        }

        if (opts.HasFlag(ButtonType.Back))
        {
            BackButton.gameObject.SetActive(true);
        }


        if (opts.HasFlag(ButtonType.NewMission))
        {
            NewMissionButton.gameObject.SetActive(true);
        }

        if (opts.HasFlag(ButtonType.AddDp))
        {
            AddDpButton.gameObject.SetActive(true);
        }

        if (opts.HasFlag(ButtonType.AddCoin))
        {
            AddCoinButton.gameObject.SetActive(true);
        }
    }
}
