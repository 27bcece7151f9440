/*
 * Mediator for the i18n demo view. It looks up the view's children, clones the example text once
 * per key and binds each clone to a localised string, then binds the view's own text, button and
 * second text to further keys. LocaleChangedSupport is switched on, and OnLocaleChanged re-reads
 * one string after the base handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class I18nFooMediator : I18nSupportedMediator
{
    [Inject] public I18nFooView View { get; set; }

    public override void OnRegister()
    {
        // Init must run first, because the view fields used below are only filled there.
        View.Init();
        LocaleChangedSupport = true;

        var textKeys = new[]
        {
            R.strings.common_collect,
            R.strings.common_collect_ad,
            R.strings.common_oxygen,
        };
        var x = 0f;
        var y = 0f;

        var exampleTextGo = View.transform.Find("ExampleText");
        foreach (var textKey in textKeys)
        {
            var go = GameObject.Instantiate<GameObject>(exampleTextGo.gameObject);
            go.transform.SetParent(View.transform);
            var rt = go.GetComponent<RectTransform>();
            // x and y are advanced before use, so the three clones sit at local heights 100, 200
            // and 300 with x staying 0.
            rt.localPosition = new Vector3(x += 0, y += 100, 0);
            rt.sizeDelta = new Vector2(100, 50);
            var label = go.GetComponent<Text>();
            BindLabelText(label, textKey);
        }

        BindLabelText(View.ExampleText, R.strings.common_oxygen);
        BindLabelText(View.ExampleButton, R.strings.common_sec_short);
        BindLabelText(View.GameObjectText2, R.strings.common_start);

        View.LoginButton.onClick.AddListener(OnLoginButtonClick);

        View.BallButton.onClick.AddListener(OnBallButton);
    }

    private void OnBallButton()
    {
    }


    private void OnLoginButtonClick()
    {
    }


    protected override void OnLocaleChanged(string locale)
    {
        base.OnLocaleChanged(locale);

        Debug.Log("I18nFooMediator.OnLocaleChanged you can do sth.");


        var key = R.strings.common_collect_ad;
        var text = getString(key);
    }
}
