/*
 * Base screen view. Show and Hide toggle the CanvasGroup's alpha, raycast blocking and
 * interactable flags, and the GameObject's active state. They report ViewShow and ViewClose on the
 * panel's own event dispatcher. PopupMediator pauses the stack top with OnPause when it opens
 * another panel. Close asks PopupMediator to pop this panel by its panelName.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Panel : View
{
    public const string ViewShow = "ViewShow";
    public const string ViewClose = "ViewClose";

    [SerializeField] private object _panelName;
    
    public object panelName
    {
        get { return _panelName;}
        set
        {
            _panelName = value;
        }
    }

    /// <summary>
    /// The dispatcher is created lazily when nothing was injected, so AddListener and Dispatch
    /// always have one to use.
    /// </summary>
    [Inject]
    public IEventDispatcher eventDispatcher
    {
        get
        {
            if (_eventDispatcher == null)
            {
                _eventDispatcher = new EventDispatcher();
            }
            return _eventDispatcher;
        }
        set { _eventDispatcher = value; }
    }

    public UnityEngine.UI.Button closeButton;

    private IEventDispatcher _eventDispatcher;
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Gets the CanvasGroup, adding one if absent, and caches it for Show, Hide and OnPause.
    /// </summary>
    private CanvasGroup canvasGroup
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
            }
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return _canvasGroup;
        }
    }

    /// <summary>
    /// Registers with the context at most once, and only when autoRegisterWithContext is set.
    /// PopupMediator calls this for panels it has just parented.
    /// </summary>
    public void BindToContext()
    {
        if (autoRegisterWithContext && !registeredWithContext)
        {
            bubbleToContext(this, true, true);    
        }
    }

    public void ShowTween()
    {
        Show();
    }

    public void Show()
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
        
        // Moving the panel to the last sibling makes it draw above the other panels under the same
        // parent.
        transform.SetAsLastSibling();
        gameObject.SetActive(true);
        
        eventDispatcher.Dispatch(ViewShow, this);
    }

    /// <summary>
    /// OnPause leaves alpha at 1, so the panel stays visible but takes no input. It still raises
    /// ViewClose.
    /// </summary>
    public void OnPause()
    {
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
        eventDispatcher.Dispatch(ViewClose, this);
    }

    /// <summary>
    /// Popping succeeds only when this panel is the stack top. Otherwise PopupMediator logs an
    /// error and the stack is unchanged.
    /// </summary>
    public void Close()
    {
        var popupMediator = StrangeIocUtils.GetInstance<PopupMediator>();
        popupMediator.PopPanel(panelName);
    }

    public void HideTween()
    {
        Hide();
    }

    public void Hide()
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
        gameObject.SetActive(false);
        eventDispatcher.Dispatch(ViewClose, this);
    }
}
