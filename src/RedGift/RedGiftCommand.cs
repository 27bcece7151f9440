/*
 * A command, bound to CommandSetup, that stays alive after running and forwards every
 * SocialAuthorizeReq event to RedGiftWechatManager.Authorize.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace RedGift
{
    public class RedGiftCommand : EventCommand
    {
        [Inject]
        public RedGiftWechatManager _wechatManager { get; set; }

        public override void Execute()
        {
            // Retain keeps the command from being released when Execute returns, so the listener
            // added next stays attached.
            Retain();
            dispatcher.AddListener(RedGiftEvents.SocialAuthorizeReq, OnSocialAuthorizeReq);
            Debug.LogFormat("[RedGift] MissionCommand Initialized.");
        }

        private void OnSocialAuthorizeReq(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            Debug.LogFormat("[RedGift] OnSocialAuthorizeReq {0}.", payload.data);
            _wechatManager.Authorize();
        }
    }
}
