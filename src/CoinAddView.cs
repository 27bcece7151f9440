/*
 * Holds the coin-add panel's widgets and shows the reward amount.
 */
using Mmo;
using UnityEngine;
using UnityEngine.UI;

public class CoinAddView : Panel
{
    public Button AddCoinButton;
    public GameObject AddCoinText;
    public Text PlusCoinText;

    public void Init()
    {
       
    }

    /// <summary>
    /// The amount is written twice, so 50 gives "50" on AddCoinText's child and "+50" on
    /// PlusCoinText.
    /// </summary>
    public void SetAddCoinNumberText(object value)
    {
        GuiUtils.SetChildText(AddCoinText, string.Format("{0}", value));
        PlusCoinText.text = string.Format("+{0}", value);
    }
}
