/*
 * Sets up the red-gift feature in a StrangeIoC context. It builds RedGiftProperties from
 * environment settings, Android meta-data and the running platform, binds networking through
 * NetworkConfiguration, and then binds the view, the command and the managers. RedGiftManager is
 * resolved here so that an optional RedGiftListenerLike can be attached to it, and the same
 * instance is then exposed as IGpvOptionManager. Order matters: the properties must be bound
 * before the manager is resolved, because the manager injects them and reads redGiftEnabled in its
 * PostConstruct.
 */
using Mmo;
using strange.extensions.command.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.api;
using UnityEngine;


namespace RedGift
{
    public class RedGiftConfiguration
    {
        public void DoContextConfig(MVCSContext context)
        {
            var injectionBinder = context.injectionBinder;
            var mediationBinder = context.mediationBinder;
            var commandBinder = context.commandBinder;
            var redGiftProperties = RedGiftProperties(injectionBinder);
            injectionBinder.Bind<RedGiftProperties>().ToValue(redGiftProperties);

            var networkConfiguration = new NetworkConfiguration();
            networkConfiguration.DoContextConfig(context);

            mediationBinder.Bind<RedGiftView>().To<RedGiftMediator>();
            // The command runs only when CommandSetup is dispatched; this method does not dispatch
            // it.
            commandBinder.Bind(RedGiftEvents.CommandSetup).To<RedGiftCommand>();

            injectionBinder.Bind<RedGiftManager>().ToSingleton();
            injectionBinder.Bind<RedGiftWechatManager>().ToSingleton();
            // Resolving the singleton now runs its injection and its PostConstruct Initialize, so
            // its event listeners are registered during configuration.
            var redGiftManager = injectionBinder.GetInstance<RedGiftManager>();
            // The listener is optional. Without it, PreShowAccept always allows and accept
            // requests open the packet at once.
            if (injectionBinder.GetBinding<RedGiftListenerLike>() != null)
            {
                var redGiftListener = injectionBinder.GetInstance<RedGiftListenerLike>();
                redGiftManager.redGiftListener = redGiftListener;
            }

            // The existing instance is bound with ToValue, so GPV lookups and red-gift events
            // share one manager and its cached option map.
            injectionBinder.Bind<IGpvOptionManager>().ToValue(redGiftManager);
        }

        /// <summary>
        /// The object starts from the defaults in RedGiftProperties. Environment values replace
        /// them only when an IEnvironment is bound.
        /// </summary>
        private RedGiftProperties RedGiftProperties(strange.extensions.injector.api.IInjectionBinder injectionBinder)
        {
            RedGiftProperties props = new RedGiftProperties();
            if (injectionBinder.GetBinding<Mmo.IEnvironment>() != null)
            {
                Mmo.IEnvironment environment = injectionBinder.GetInstance<Mmo.IEnvironment>();
                props.hbType = environment.GetProperty<int>("red-gift.hb-type");
                props.providerAndroid = environment.GetProperty("red-gift.provider-android");
                props.providerIos = environment.GetProperty("red-gift.provider-ios");
                props.gpvOptionGameId = environment.GetProperty("red-gift.gpv-game-id");
                // Only the value 1 turns the feature on. Without a bound environment,
                // redGiftEnabled keeps its default of false, and RedGiftManager registers no
                // listeners.
                props.redGiftEnabled = environment.GetProperty<int>("red-gift.enabled") == 1;
            }

            // The Android meta-data value wins; without it the setting, or 2, stays in hbType.
            props.hbType = getHbType(props.hbType);
            props.runtimePlatform = GetRuntimePlatform();
            props.versionName = Application.version;
            Debug.Log("[RedGift] redGiftProperties = " + Mmo.ObjectUtils.ToStringReflection(props));
            return props;
        }

        /// <summary>
        /// Any platform other than iPhone or Android, the editor included, is reported as
        /// "windows".
        /// </summary>
        private string GetRuntimePlatform()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "ios";
            }

            if (Application.platform == RuntimePlatform.Android)
            {
                return "android";
            }

            return "windows";
        }

        private static int getHbType(int defaultHbType)
        {
            // Missing, empty or non-numeric meta-data leaves the default, and parse errors are
            // swallowed.
            string hbtype = Mmo.AndroidUtils.GetMetaDataValue("ball2k.hb-type");
            int ihbtype = defaultHbType;
            if (!string.IsNullOrEmpty(hbtype))
            {
                try
                {
                    // For example, meta-data "1" gives hbType 1 whatever the setting said, while
                    // "x" fails to parse and keeps the value passed in.
                    ihbtype = int.Parse(hbtype);
                }
                catch (System.Exception)
                {
                }
            }

            return ihbtype;
        }
    }
}
