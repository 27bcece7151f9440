/*
 * Base mediator for panels with localized labels. It binds Text components to message codes and
 * fills each one at once through the injected message accessor. When LocaleChangedSupport is on, a
 * locale change refills every bound label and then calls the overridable OnLocaleChanged hook.
 * Turning support off, which OnDestroy does, removes the listener.
 */
using System.Collections.Generic;
using Mmo;
using Mmo.Itf;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class I18nSupportedMediator : EventMediator
{
    private bool _localeChangedSupport = false;
    
    [Inject]
    public MessageSourceAccessor messageSourceAccessor { get; set; }

    /// <summary>
    /// Every binding adds an entry, so binding the same Text twice keeps two entries that both
    /// rewrite it.
    /// </summary>
    IList<I18nTextItem> _i18NTextItems = new List<I18nTextItem>();

    class I18nTextItem
    {
        public readonly Text textObj;
        public readonly string code;
        public I18nTextItem(Text textObj, string code)
        {
            this.textObj = textObj;
            this.code = code;
        }
    }

    protected string getString(string code, params object[] args)
    {
        // Without an accessor the result is null, and UpdateLabelTexts then writes that null into
        // the label.
        if (this.messageSourceAccessor == null)
        {
            Debug.LogWarning("[I18nSupportedMediator] MessageSourceAccessor Null");
            return null;
        }

        return messageSourceAccessor.GetMessage(code, args);
    }

    protected bool LocaleChangedSupport
    {
        get { return _localeChangedSupport; }
        set
        {
            // Only a real change touches the dispatcher, so setting true twice does not add the
            // listener twice.
            if (value == _localeChangedSupport)
            {
                return;
            }

            _localeChangedSupport = value;
            if (_localeChangedSupport)
            {
                dispatcher.AddListener(NotificationType.Setting_LocaleChanged, HandleLocaleChanged);
            }
            else
            {
                dispatcher.RemoveListener(NotificationType.Setting_LocaleChanged, HandleLocaleChanged);
            }
        }
    }

    private void HandleLocaleChanged(IEvent e)
    {
        // Labels are refreshed before the hook so that an override sees the new texts; the event
        // data must be the locale string.
        UpdateLabelTexts();
        OnLocaleChanged((string) e.data);
    }

    protected virtual void OnLocaleChanged(string locale) { }

    private void OnDestroy()
    {
        LocaleChangedSupport = false;
    }

    /**
     * 绑定文本标签自动包含国际化支持
     */
    protected void BindLabelText(Text textObject, string code)
    {
        if (textObject == null)
        {
            return;
        }

        I18nTextItem item = new I18nTextItem(textObject, code);

        _i18NTextItems.Add(item);

        UpdateLabelTexts(item);
    }

    protected void BindLabelText(GameObject gameObj, string code)
    {
        if (gameObj == null)
        {
            return;
        }

        // Only a Text on this same object is used; unlike the Component overload, children are not
        // searched.
        var textObj = gameObj.GetComponent<Text>();
        if (textObj != null)
        {
            BindLabelText(textObj, code);
            return;
        }
    }


    protected void BindLabelText(Component component, string code)
    {
        if (component == null)
        {
            return;
        }

        Text textObj;
        // The search tries the component itself, then its object, then its children; the first
        // Text found is bound, and if none is found nothing is bound.
        if ((textObj = component as Text) != null)
        {
            BindLabelText(textObj, code);
            return;
        }

        textObj = component.GetComponent<Text>();
        if (textObj != null)
        {
            BindLabelText(textObj, code);
            return;
        }

        textObj = component.GetComponentInChildren<Text>();
        if (textObj != null)
        {
            BindLabelText(textObj, code);
            return;
        }
    }

    private void UpdateLabelTexts()
    {
        foreach (I18nTextItem text in _i18NTextItems)
        {
            UpdateLabelTexts(text);
        }
    }

    private void UpdateLabelTexts(I18nTextItem text)
    {
        // Entries whose Text has been destroyed or whose code has no text are skipped.
        if (text != null && text.textObj!=null && StringUtils.HasText(text.code))
        {
            text.textObj.text = getString(text.code);
        }
    }
}
