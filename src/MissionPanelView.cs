/*
 * A mission panel that turns a skin id into themed sprites and visible title and tip variants,
 * shows the progress bar, counts, title and coin text, and spins a disk image each frame while
 * playing is true. Init must be called to initialise the exchange icon.
 */
using Mmo;
using Msg.ClientMessage;
using UnityEngine;
using UnityEngine.UI;

public class MissionPanelView : Panel
{
    [Header("cd旋转速度")]
    public float cdRotateSpeed = 50;
    [HideInInspector]
    public bool playing = true;

    public MissionSkin[] skins;

    public Sprite OptionIdleSprite;
    public Sprite OptionYesSprite;
    public Sprite OptionNoSprite;

    public Text titleText;
    public Text missionNumberText;
    public Button[] optionButtons;

    public Image cdDiskImage;

    public Text coinText;

    public Image bgImage;
    public GameObject titleObject;
    public Image questionBgImage;
    public GameObject tipObject;

    public Scrollbar scrollbar;
    public Text ProgressText;
    public MissionResultView resultPanel;

    public RedGift.ExchangeIcon ExchangeIcon;

    public void Init()
    {
        ExchangeIcon.Init();
    }

    public void SetSkinId(int skinId)
    {
        // The loop does not stop at the first match, so the last skin with this id wins; with no
        // match the sprites keep their current values.
        foreach (var item in skins)
        {
            if (item.skinId == skinId)
            {
                bgImage.sprite = item.bg;
                GuiUtils.SetImageSource(titleObject, item.titleBg);
                questionBgImage.sprite = item.questionBg;
            }
        }

        GuiUtils.SetChildrenActive(titleObject, false);
        // skinId is used directly as a child index, so both objects need more than skinId
        // children.
        titleObject.transform.GetChild(skinId).gameObject.SetActive(true);


        GuiUtils.SetChildrenActive(tipObject, false);
        tipObject.transform.GetChild(skinId).gameObject.SetActive(true);

        resultPanel.SetSkinId(skinId);
    }

    public void SetProgressValue(float value)
    {
        if (scrollbar != null)
        {
            this.scrollbar.size = value;
        }
    }

    public void SetProgressText(int value, int max)
    {
        if (ProgressText != null)
        {
            // For example, 3 and 10 show "3 / 10".
            ProgressText.text = value + " / " + max;
        }
    }

    public void SetMissionNumber(int value)
    {
        missionNumberText.text = value.ToString();
    }

    public void SetTitleText(string text)
    {
        titleText.text = text;
    }

    public void SetCoinText(string value)
    {
        coinText.text = value;
    }

    public void Update()
    {
        if (playing)
        {
            // Spins about the z axis at cdRotateSpeed degrees per second, so 50 gives 50 degrees a
            // second.
            cdDiskImage.transform.Rotate(Time.deltaTime * cdRotateSpeed * Vector3.forward);
        }
    }
}
