/*
 * Fills the debug panel with test buttons, each cloned from a template and wired to one action.
 * The actions force a death in the first drop game, request the game win panel, or dispatch a
 * level-up event carrying a fresh player.
 */
using Mmo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DebugMediator : BasedMediator
{
    [Inject]
    public DebugView view { get; set; }

    [Inject]
    public AdsServiceLike adsService { get; set; }

    [Inject]
    public Altalix.DropGameManager dropGameManager { get; set; }

    public override void OnRegister()
    {

        // The close button is optional on this panel, so it is wired only when it is set.
        if(view.closeButton!=null)
        view.closeButton.onClick.AddListener(view.Close);

        AddButton("Game Die", () =>
        {
            dropGameManager.firstGame.TestDie();
        });

        AddButton("Open Game Win", () =>
        {
            dispatcher.Dispatch(Altalix.AltalixEventType.GameWinOpenReq);
        });
        AddButton("Event Level Up", () =>
        {
            Altalix.Player payload = new Altalix.Player();
            payload.level = 888;
            dispatcher.Dispatch(Altalix.AltalixEventType.PlayerLevelUp, payload);
        });
    }

    private void AddButton(string text, UnityAction onClick = null)
    {
        var buttonGroup = view.ButtonGroup1;
        var btnGo = GameObject.Instantiate(view.ExampleBtnObj, buttonGroup.transform);
        // The clone is activated explicitly, so the template itself can stay inactive.
        btnGo.SetActive(true);
        btnGo.GetComponentInChildren<Text>().text = text;
        var btn = btnGo.GetComponent<Button>();
        btn.onClick.AddListener(onClick);
    }
}
