/*
 * Keeps a stack of open panels under "CanvasUI/UIRoot". OpenPanel gets a view from ViewFactory and
 * parents an unparented view under the root. A newly parented Panel is bound to the context, the
 * current top is paused, and the new panel is pushed and shown. PopPanel removes only the named
 * panel when it is the top, then shows the panel below it again. Window-open and debug-open
 * notifications both lead to OpenPanel.
 */
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using Component = UnityEngine.Component;

public class PopupMediator
{
    private GameObject _rootObject;
    private Stack<Panel> _panelStack = new Stack<Panel>();
    private object _currentPanelName;
    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Inject]
    public ViewFactory viewFactory { get; set; }

    [PostConstruct]
    public void Initialize()
    {
        // The root is looked up once after injection. Every panel parented by OpenPanel hangs
        // under it.
        _rootObject = contextView.transform.Find("CanvasUI/UIRoot").gameObject;
        dispatcher.AddListener(NotificationType.WindowOpenReq, OnWindowOpenReq);
        dispatcher.AddListener(NotificationType.DebugOpenReq, OnDebugOpenReq);
    }

    public object currentPanelName
    {
        get { return _currentPanelName; }
    }

    /// <summary>
    /// Null when the stack is empty.
    /// </summary>
    public object topPanelName
    {
        get { return _panelStack.Count > 0 ? _panelStack.Peek().panelName : null; }
    }
    
    void OnDebugOpenReq()
    {
        OpenPanel(PanelKeys.Debug);
    }

    void OnWindowOpenReq(IEvent e)
    {
        var panelKey = e.data;
        OpenPanel(panelKey);
    }

    public void Open(object name)
    {
    }

    public object GetPanel(object name)
    {
        var view = viewFactory.GetView(name);
        if (view == null)
        {
            Debug.LogWarning($"Not found view {name}");
            return null;
        }
        return view;
    }
    
    public object OpenPanel(object name)
    {
        var view = viewFactory.GetView(name);
        if (view == null)
        {
            Debug.LogWarning($"Not found view {name}");
            return null;
        }
        
        GameObject viewGameObject = null;
        

        if (view is Component component)
        {
            viewGameObject = component.gameObject;
        }

        var isCreate = false;
        // A view with no parent is taken as a fresh instance. It is put under the root keeping
        // local values, and its position is reset to zero.
        if (viewGameObject != null && viewGameObject.transform.parent == null)
        {
            viewGameObject.transform.SetParent(_rootObject.transform, false);
            viewGameObject.transform.localPosition = Vector3.zero;
            isCreate = true;
        }
            
        Panel panel = null;
        // Only Panels get names and go on the stack. Any other component's GameObject is just
        // activated.
        if (view is Panel viewPanel)
        {
            panel = viewPanel;
            if (isCreate)
            {
                viewPanel.BindToContext();
            }
            panel.panelName = name;
        }
        else if (viewGameObject != null)
        {
            viewGameObject.SetActive(true);
        }
       

        // 界面推栈
        if (panel != null && _panelStack.Count >= 1)
        {
            // The current top is paused before the new panel is pushed, so only the newest panel
            // takes input.
            _panelStack.Peek().OnPause();
        }

        if (panel != null)
        {
            // 界面推栈
            _panelStack.Push(panel);
            panel.ShowTween();
        }

        // This is set even for views that are not Panels, so it can differ from topPanelName.
        _currentPanelName = name;
        return view;
    }
    

    public void PopPanel(object name)
    {
        if (_panelStack.Count <= 0)
        {
            return;
        }

        // With a stack of [Hall, Mission], PopPanel of Mission pops and hides Mission, then shows
        // Hall again. For any other name the stack is left unchanged.
        var closeTypePanel = (Panel) GetPanel(name);
        var popTypePanel = _panelStack.Peek();
        if (closeTypePanel == popTypePanel)
        {
           
            _panelStack.Pop();
            popTypePanel.HideTween();

            if (_panelStack.Count >= 1)
            {
                _panelStack.Peek().ShowTween();
            }
        }
        else
        {
            Debug.LogError("栈顶界面不是此界面，请检查进出栈！！");
        }
    }

    /// <summary>
    /// Hides a panel without touching the stack. It returns the Panel, or null when the view has no
    /// Panel component.
    /// </summary>
    public View HidePanel(object name)
    {
        var view = viewFactory.GetView(name);
        GameObject viewGameObject = null;
        if (view is UnityEngine.Component component)
        {
            viewGameObject = component.gameObject;
        }
        Panel panel = null;
        if (viewGameObject != null)
        {
            panel = viewGameObject.GetComponent<Panel>();
        }

        if (panel != null)
        {
            
            panel.HideTween();
        }
        
        return panel;
    }
}
