/*
 * Localizes the first Text found on this object or its parents, using messageCode and optional
 * arguments, and redoes this on every locale change. Start fills in the accessor and dispatcher
 * from the context when injection left them empty, then subscribes and writes the text. SetParams
 * and SetMessage rewrite the text at once.
 */
using Mmo;
using Mmo.Itf;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

public class I18nedText : MonoBehaviour
{
    [SerializeField]
    private string messageCode;

    [SerializeField]
    private object[] messageArgs;
    private bool _hasMessageArgs;

    [Inject]
    private MessageSourceAccessor messageSourceAccessor { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    IEventDispatcher eventDispatcher { get; set; }

    void Start()
    {
        if (messageSourceAccessor == null)
        {
            messageSourceAccessor = StrangeIocUtils.GetInstance<MessageSourceAccessor>();
        }
        
        if (eventDispatcher == null)
        {
            eventDispatcher = StrangeIocUtils.GetContextDispatcher();
        }
        
        eventDispatcher.AddListener(NotificationType.Setting_LocaleChanged, OnLocaleChanged);
        UpdateText();
    }
    public void SetParams(params object[] args)
    {
        messageArgs = args;
        OnLocaleChanged();
    }


    public void SetMessage(string code, params object[] args)
    {
        messageCode = code;
        messageArgs = args;
        OnLocaleChanged();
    }

    private void OnLocaleChanged()
    {
        UpdateText();
    }

    void OnDestroy()
    {
        // The null check covers an object destroyed before Start subscribed.
        eventDispatcher?.RemoveListener(NotificationType.Setting_LocaleChanged, OnLocaleChanged);
    }

    private void UpdateText()
    {
        string msgText = GetMessage();

        // A null message leaves the current text as it is.
        if (msgText != null)
        {
            var textObj = this.GetComponentInParent<Text>();
            if(textObj!=null)
                textObj.text = msgText;
        }
    }

    string GetMessage()
    {
        // Given arguments are passed through; otherwise, if _hasMessageArgs is set, a single space
        // is passed; otherwise the message is fetched without arguments.
        if (StringUtils.HasText(messageCode) && messageSourceAccessor != null)
        {
            // 有参数
            if (messageArgs != null)
            {
                return messageSourceAccessor.GetMessage(messageCode, messageArgs);
            }
            // 有参数2
            if (_hasMessageArgs)
            {
                return messageSourceAccessor.GetMessage(messageCode, " ");
            }
            // 无参数
            return messageSourceAccessor.GetMessage(messageCode);
        }

        return null;
    }
}
