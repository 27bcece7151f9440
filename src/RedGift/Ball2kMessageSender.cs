/*
 * Each public method fills one Cs message and hands it to the injected HTTP service, which queues
 * it. Answers arrive later as Sc messages on the message dispatcher, not as return values. Sign-in
 * takes its platform, provider and version from the injected RedGiftProperties.
 */
using UnityEngine;

namespace RedGift
{
    /// <summary>
    /// Builds the client messages of the red-gift feature and sends them through the HTTP service.
    /// </summary>
    public class Ball2kMessageSender
    {
        [Inject] public IGameHttpService httpService { get; set; }

        [Inject] public RedGiftProperties redGiftProperties { get; set; }

        public void SendMessage(object message)
        {
            httpService.SendMessage(message);
        }

        /// <summary>
        /// Signs in with this device's id under the platform's provider.
        /// </summary>
        public void CsAccountSignInSocial()
        {
            CsAccountSignInSocial message = new CsAccountSignInSocial();
            // Only the exact text ios picks providerIos; any other value, null included, picks
            // providerAndroid.
            message.providerId = redGiftProperties.runtimePlatform == "ios" ? redGiftProperties.providerIos : redGiftProperties.providerAndroid;
            // The device id stands as the user id under that provider.
            message.providerUserId = GameUtils.GetDeviceID();
            message.runtimePlatform = redGiftProperties.runtimePlatform;
            message.versionName = redGiftProperties.versionName;
            SendMessage(message);
        }

        public void CsAccountGetSocialConnections()
        {
            // An empty message still sends the op code and access token in the body.
            SendMessage(new CsAccountGetSocialConnections());
        }

        public void CsSystemKeepAlive(string clientTime, string status)
        {
            CsSystemKeepAlive message = new CsSystemKeepAlive();
            // clientTime and status are sent unchanged, with no check of their format.
            message.clientTime = clientTime;
            message.status = status;
            SendMessage(message);
        }

        public void CsRedGiftBag()
        {
            SendMessage(new CsRedGiftBag());
        }

        public void CsRedGiftQuestState(int redPacketType)
        {
            CsRedGiftQuestState message = new CsRedGiftQuestState();
            message.redPacketType = redPacketType;
            SendMessage(message);
        }

        /// <summary>
        /// giveUp 0 opens the packet, 1 gives it up.
        /// </summary>
        public void CsRedGiftOpenReward(string redPacketToken, int giveUp)
        {
            CsRedGiftOpenReward message = new CsRedGiftOpenReward();
            message.redPacketToken = redPacketToken;
            // giveUp goes out as given; values other than 0 and 1 are not rejected here.
            message.giveUp = giveUp;
            SendMessage(message);
        }

        public void CsRedGiftExchangeHistory()
        {
            SendMessage(new CsRedGiftExchangeHistory());
        }
    }
}
