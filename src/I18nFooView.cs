/*
 * View whose Init fills its public fields by finding the children ExampleText, ExampleButton,
 * LoginButton, BallButton and Text2 by name; a missing child makes Init throw.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using View = strange.extensions.mediation.impl.View;

public class I18nFooView : View
{
    public Text ExampleText;
    public Button ExampleButton;
    public Button LoginButton;
    public Button BallButton;
    public GameObject GameObjectText2;

    internal void Init()
    {
        ExampleText = transform.Find("ExampleText").GetComponent<Text>();
        ExampleButton = transform.Find("ExampleButton").GetComponent<Button>();
        LoginButton = transform.Find("LoginButton").GetComponent<Button>();
        BallButton = transform.Find("BallButton").GetComponent<Button>();
        GameObjectText2 = transform.Find("Text2").gameObject;
    }
}
