/*
 * Holds the client-side state of the red-gift feature. It listens on the context dispatcher for UI
 * requests and for server responses, sends requests through Ball2kMessageSender, and caches the
 * account, bag, social connections, quest states and GPV option map. When redGiftEnabled is false,
 * Initialize registers nothing, so none of these events reach the manager. OnTick must be called
 * regularly: it requests sign-in every 15 s while no access token is held, sends a keep-alive
 * every 60 s, and refreshes GPV options every 120 s once signed in. A quest state is removed when
 * its packet is opened or given up, so each token is reported at most once.
 */
using System;
using System.Collections.Generic;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using UnityEngine;

namespace RedGift
{
    public class RedGiftManager : IGpvOptionManager
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)] public IEventDispatcher dispatcher { get; set; }

        [Inject] public Ball2kMessageSender messageSender { get; set; }

        [Inject] public RedGiftProperties redGiftProperties { get; set; }

        /// <summary>
        /// 检查登录状态
        /// </summary>
        private float checkSignInPeriod = 15.0f;

        /// <summary>
        /// Starting at -60 lets the first OnTick pass the 15 s check at once, because Time.time
        /// minus -60 is at least 60.
        /// </summary>
        private float _lastCheckSignInTime = -60.0f;

        /// <summary>
        /// 保活周期
        /// </summary>
        private float keepAlivePeriod = 60f;

        /// <summary>
        /// Against the 60 s period, -60 makes the first OnTick send a keep-alive.
        /// </summary>
        private float _lastKeepAliveTime = -60f;

        /// <summary>
        /// CheckRedGift may send a query once Time.time reaches this value. It starts at 0, so the
        /// first check always sends.
        /// </summary>
        private float _checkRedStateReadyTime;

        /// <summary>
        /// A value of 0 lets the first OnTick after sign-in request GPV options at once.
        /// </summary>
        private float _gpvGameOptionsReadyTime = 0;

        /// <summary>
        /// 周期查看是否有红包
        /// </summary>
        private float checkRedStatePeriod = 10f;

        private float gpvGameOptionsPeriod = 120f;

        private Action<PsRedGiftBag> _bagCallback;

        private ScAccountSignInSocial _account;

        private PsRedGiftBag _bag;

        /// <summary>
        /// Keyed by providerId. The WeChat connection sits under "7".
        /// </summary>
        private IDictionary<string, PsSocialUserConnection> _socialUserConnections = new Dictionary<string, PsSocialUserConnection>();

        /// <summary>
        /// Keyed by redPacketType. Only type 1 is queried and consumed in this class.
        /// </summary>
        private IDictionary<int, ScRedGiftQuestState> _questStates = new Dictionary<int, ScRedGiftQuestState>();

        private ScRedGiftExchangeHistory _exchangeHistory;

        private CheckShow _checkShow = CheckShow.IDLE;

        /// <summary>
        /// Stays null until the first GPV response arrives. GetValue uses the null to decide
        /// whether to send a request.
        /// </summary>
        private IDictionary<string, PsGpvGameOption> _gpvOptionMap;
        /// <summary>
        /// Returns 0 until a bag response has been stored.
        /// </summary>
        public double balance
        {
            get
            {
                if (_bag != null)
                {
                    return _bag.balance;
                }

                return 0d;
            }
        }


        private RedGiftListenerLike _redGiftListener;

        public RedGiftListenerLike redGiftListener
        {
            get => _redGiftListener;
            set => _redGiftListener = value;
        }

        /// <summary>
        /// The first group handles request events. The second group handles events whose payloads
        /// are server response types or bag data, and those handlers fill the caches.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            if (!redGiftProperties.redGiftEnabled)
            {
                return;
            }

            dispatcher.AddListener(RedGiftEvents.BagInfoReq, OnBagInfoReq);
            dispatcher.AddListener(RedGiftEvents.CheckQuestStateReq, OnCheckQuestStateReq);
            dispatcher.AddListener(RedGiftEvents.CheckQuestAndShowReq, CheckQuestAndShowReq);
            dispatcher.AddListener(RedGiftEvents.AcceptReq, OnAcceptReq);
            dispatcher.AddListener(RedGiftEvents.GiveUpReq, OnGiveUpReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeGemOnlyAmountReq, OnExchangeGemOnlyAmountReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeHistoryReq, OnExchangeHistoryReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeGemReq, OnExchangeGemReq);
            dispatcher.AddListener(RedGiftEvents.SocialConnectReq, OnSocialConnectReq);

            dispatcher.AddListener(RedGiftEvents.SignInSuccess, OnSignInSuccess);
            dispatcher.AddListener(RedGiftEvents.SocialConnectResult, OnSocialConnectResult);
            dispatcher.AddListener(RedGiftEvents.SocialUserConnections, OnSocialUserConnections);
            dispatcher.AddListener(RedGiftEvents.BagInfo, OnBagInfo);
            dispatcher.AddListener(RedGiftEvents.QuestState, OnQuestState);
            dispatcher.AddListener(RedGiftEvents.ExchangeHistory, OnExchangeHistory);
            dispatcher.AddListener(RedGiftEvents.GpvGameOptions, OnGpvGameOptions);
        }


        /// <summary>
        /// 红包兑换
        /// </summary>
        /// <param name="payload"></param>
        private void OnExchangeGemReq(IEvent payload)
        {
            // The cast throws if the payload is not a CsRedGiftExchange.
            CsRedGiftExchange exchange = (CsRedGiftExchange)payload.data;
            messageSender.SendMessage(exchange);
        }

        ////红包兑换 END

        private void OnBagInfoReq()
        {
            GetBag();
        }

        private void OnCheckQuestStateReq()
        {
            CheckRedGift();
        }

        private void CheckQuestAndShowReq()
        {
            // CheckRedGift may skip the query when its 10 s window has not passed, but the flag is
            // set either way.
            CheckRedGift();
            _checkShow = CheckShow.READY;
        }

        private void OnAcceptReq()
        {
            // With no listener, the packet is opened at once. With one, it is opened only when the
            // listener calls AfterAccept.
            if (_redGiftListener != null)
            {
                _redGiftListener.OnAcceptQuest(AfterAccept);
            }
            else
            {
                AfterAccept();
            }
        }

        private void OnGiveUpReq()
        {
            // Giving up reports the type 1 token with flag 1, while OpenRedGift sends flag 0 for
            // the same packet. The entry is removed first, so a second give-up sends nothing.
            int questType = 1;
            if (_questStates.ContainsKey(questType))
            {
                var state = _questStates[questType];
                _questStates.Remove(questType);
                messageSender.CsRedGiftOpenReward(state.redPacketToken, 1);
            }
        }

        private void AfterAccept()
        {
            OpenRedGift();
        }

        private void OnExchangeHistoryReq()
        {
            messageSender.CsRedGiftExchangeHistory();
        }

        private void OnExchangeGemOnlyAmountReq(IEvent payload)
        {
            // This is an unboxing cast, so the payload must be a boxed double; an int or float
            // payload throws InvalidCastException.
            double amount = (double)payload.data;
            // The balance is 0 until a bag arrives, so any positive amount is refused until then.
            // For example, with a balance of 5.0, a request for 10 only shows the notice.
            if (balance < amount)
            {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.balance_not_enough);
                return;
            }

            CsRedGiftExchange exchangeGem = new CsRedGiftExchange();
            exchangeGem.amount = amount;
            messageSender.SendMessage(exchangeGem);
        }

        /// <summary>
        /// qq登录关联
        /// </summary>
        /// <param name="payload"></param>
        private void OnSocialConnectReq(IEvent payload)
        {
            CsAccountConnectSocial connectSocial = (CsAccountConnectSocial)payload.data;
            messageSender.SendMessage(connectSocial);
        }

        public bool IsSignInNotice()
        {
            // When the account is not signed in, this also dispatches a Notice event with
            // account_not_sign_in.
            bool ret = IsSignIn();
            if (!ret)
            {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.account_not_sign_in);
            }
            return ret;
        }

        /// <summary>
        /// 是否已登录
        /// </summary>
        /// <returns></returns>
        public bool IsSignIn()
        {
            // This checks only that a sign-in response has been stored. The access token is not
            // looked at.
            return _account != null;
        }

        public bool PreShowAccept(ScRedGiftQuestState state)
        {
            
            // With no listener, every state may be shown; otherwise the listener decides.
            return _redGiftListener == null || _redGiftListener.PreShowAccept(state);
        }

        public void GetBag()
        {
            messageSender.CsRedGiftBag();
        }

        private void GetSocialConnections()
        {
            messageSender.CsAccountGetSocialConnections();
        }

        ////消息接收
        private void OnSignInSuccess(IEvent payload)
        {
            // Right after sign-in, the bag and the social connections are requested.
            ScAccountSignInSocial sc = (ScAccountSignInSocial)payload.data;
            _account = sc;
            GetBag();
            GetSocialConnections();
        }

        private void OnSocialUserConnections(IEvent payload)
        {
            ScAccountGetSocialConnections sc = (ScAccountGetSocialConnections)payload.data;
            // A null response or null list keeps the previous connections. Otherwise the map is
            // rebuilt, and if a providerId repeats, the last item wins.
            if (sc != null && sc.connections != null)
            {
                _socialUserConnections.Clear();
                foreach (PsSocialUserConnection item in sc.connections)
                {
                    _socialUserConnections[item.providerId] = item;
                }
            }
            // 微信登录
            if (_socialUserConnections.ContainsKey("7"))
            {
                // This is dispatched whenever a WeChat entry is cached, even when this response
                // left the map unchanged.
                var connection = _socialUserConnections["7"];
                dispatcher.Dispatch(RedGiftEvents.SocialUserConnectionInfo, connection);
            }
        }

        /// <summary>
        /// 账户关联成功，刷新关联信息
        /// </summary>
        /// <param name="payload"></param>
        private void OnSocialConnectResult(IEvent payload)
        {
            ScAccountConnectSocial sc = (ScAccountConnectSocial)payload.data;
            // Only resultCode 0 triggers a refresh; other codes leave the cached connections as
            // they are.
            if (sc.resultCode == 0)
            {
                GetSocialConnections();
            }
        }

        private void OnBagInfo(IEvent payload)
        {
            _bag = (PsRedGiftBag)payload.data;
        }

        private void OnQuestState(IEvent e)
        {
            ScRedGiftQuestState questState = (ScRedGiftQuestState)e.data;
            // A newer state for the same packet type replaces the old one, token included.
            _questStates[questState.redPacketType] = questState;
        }

        private void OnExchangeHistory(IEvent e)
        {
            _exchangeHistory = (ScRedGiftExchangeHistory)e.data;
        }

        private void OnGpvGameOptions(IEvent e)
        {
            ScSystemGetGpvGameOptions gpv = (ScSystemGetGpvGameOptions)e.data;
            // The map is replaced, not merged, so options missing from a response disappear.
            _gpvOptionMap = CollectionUtils.ToMap(gpv.items, input => input.optionId, input => input);
        }

        public void CheckRedGift()
        {
            // At most one state query is sent per 10 s, and calls inside the window are dropped,
            // not queued. For example, a call at 3 s sends and sets the ready time to 13 s; a call
            // at 12 s then sends nothing.
            if (Time.time >= _checkRedStateReadyTime)
            {
                _checkRedStateReadyTime = Time.time + checkRedStatePeriod;
                messageSender.CsRedGiftQuestState(1);
            }
        }

        public void OpenRedGift(int packetType = 1)
        {
            // With no cached state of this type, nothing is sent. The state is removed before
            // sending, so the same token cannot be claimed twice.
            if (_questStates.ContainsKey(packetType))
            {
                var state = _questStates[packetType];
                _questStates.Remove(packetType);
                messageSender.CsRedGiftOpenReward(state.redPacketToken, 0);
            }
        }

        /// <summary>
        /// 兑换金币
        /// </summary>
        /// <param name="amount"></param>
        public void ExchangeGem(int amount)
        {
            // Unlike OnExchangeGemOnlyAmountReq, this path does not check the balance.
            CsRedGiftExchange exchangeGem = new CsRedGiftExchange();
            exchangeGem.amount = amount;
            messageSender.SendMessage(exchangeGem);
        }


        ////game option value
        public string GetValue(string name)
        {
            // Before any response, this sends a request and returns null. Every call repeats the
            // request until the map arrives.
            RequestGpvOptionsIfNull();
            var pair = getLocalGpvOptionItem(name);
            return pair?.value1;
        }

        public T GetValue<T>(string name)
        {
            // For a missing option, the result is whatever SafeConvertTo returns for null.
            return ConvertUtils.SafeConvertTo<T>(GetValue(name));
        }

        public string[] GetValues(string name)
        {
            // Unlike GetValue, this never sends a request. It returns null until another call has
            // fetched the options.
            var pair = getLocalGpvOptionItem(name);
            if (pair != null)
            {
                return new[] { pair.value1, pair.value2 };
            }

            return null;
        }

        public T[] GetValues<T>(string name)
        {
            var pair = getLocalGpvOptionItem(name);
            if (pair != null)
            {
                return new[] { ConvertUtils.SafeConvertTo<T>(pair.value1), ConvertUtils.SafeConvertTo<T>(pair.value2) };
            }

            return null;
        }

        private PsGpvGameOption getLocalGpvOptionItem(string name)
        {
            if (_gpvOptionMap != null && _gpvOptionMap.ContainsKey(name))
            {
                return _gpvOptionMap[name];
            }

            return null;
        }

        private void RequestGpvOptionsIfNull()
        {
            if (_gpvOptionMap == null)
            {
                RequestGpvOptions();
            }
        }

        private void RequestGpvOptions()
        {
            var csSystemGetGpvGameOptions = new CsSystemGetGpvGameOptions();
            csSystemGetGpvGameOptions.gameId = redGiftProperties.gpvOptionGameId;
            csSystemGetGpvGameOptions.runtimePlatform = redGiftProperties.runtimePlatform;
            csSystemGetGpvGameOptions.versionName = redGiftProperties.versionName;
            messageSender.SendMessage(csSystemGetGpvGameOptions);
        }

        /// <summary>
        /// 保活
        /// </summary>
        public void DoKeepAlive()
        {
            // Setting the time here restarts OnTick's 60 s countdown, so a direct call also delays
            // the next automatic keep-alive.
            _lastKeepAliveTime = Time.time;
            messageSender.CsSystemKeepAlive(DateUtils.CurrentTimeMillis().ToString(), "100");
        }

        private void CheckGpvGameOptions()
        {
            if (Time.time >= _gpvGameOptionsReadyTime)
            {
                // Before sign-in the ready time is not advanced, so the check runs again on every
                // tick until an account exists.
                if (_account != null)
                {
                    _gpvGameOptionsReadyTime = Time.time + gpvGameOptionsPeriod;
                    RequestGpvOptions();
                }
            }
        }

        public void OnTick()
        {
            if (Time.time - _lastCheckSignInTime >= checkSignInPeriod)
            {
                _lastCheckSignInTime = Time.time;
                // A null, empty or whitespace-only token counts as none. A held token stops the
                // request, but the 15 s timer still resets.
                if (string.IsNullOrWhiteSpace(AccessTokenHolder.accessToken))
                {
                    messageSender.CsAccountSignInSocial();
                }
            }

            if (Time.time - _lastKeepAliveTime >= keepAlivePeriod)
            {
                DoKeepAlive();
            }

            CheckGpvGameOptions();
        }


        /// <summary>
        /// 检车是否可以显示红包领取状态
        /// </summary>
        public enum CheckShow
        {
            IDLE,
            READY,
            OK
        }
    }
}
