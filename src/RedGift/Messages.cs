using System.Collections.Generic;

namespace RedGift
{
    // Wire messages, serialised with LitJson by their public fields. Cs* go to the server, Sc*
    // come back, Ps* are parts of either. MessageTypeEnum gives each pair its op code.

    /// <summary>
    /// Signs in as this device; the server creates the account on first sign-in.
    /// </summary>
    public class CsAccountSignInSocial
    {
        public string providerId;
        public string providerUserId;
        public string runtimePlatform;
        public string versionName;
    }

    public class ScAccountSignInSocial
    {
        public string accountId;
        public string accessToken;
    }

    /// <summary>
    /// Links a social account (providerId "7" is WeChat) to the signed-in account.
    /// </summary>
    public class CsAccountConnectSocial
    {
        public string providerId;
        public string providerUserId;
        public string accessToken;
        public string refreshToken;
        public string nickname;
        public string imageUrl;
        public string unionId;
    }

    /// <summary>
    /// resultCode 0 means linked.
    /// </summary>
    public class ScAccountConnectSocial
    {
        public int resultCode;
    }

    public class CsAccountGetSocialConnections
    {
    }

    public class ScAccountGetSocialConnections
    {
        public List<PsSocialUserConnection> connections;
    }

    public class PsSocialUserConnection
    {
        public string providerId;
        public string providerUserId;
        public string nickname;
        public string imageUrl;
    }

    public class CsSystemKeepAlive
    {
        /// <summary>
        /// Client time in milliseconds, as text.
        /// </summary>
        public string clientTime;
        public string status;
    }

    public class ScSystemKeepAlive
    {
        public long serverTime;
    }

    public class ScSystemError
    {
        public int errorCode;
        public string errorMessage;
    }

    public class CsSystemClientReport
    {
    }

    public class ScSystemClientReport
    {
    }

    public class CsSystemOptionValue
    {
        public string name;
    }

    public class ScSystemOptionValue
    {
        public string name;
        public string value;
    }

    public class CsSystemGetGpvGameOptions
    {
        public string gameId;
        public string runtimePlatform;
        public string versionName;
    }

    public class ScSystemGetGpvGameOptions
    {
        public List<PsGpvGameOption> items;
    }

    public class PsGpvGameOption
    {
        public string optionId;
        public string value1;
        public string value2;
    }

    public class CsRedGiftBag
    {
    }

    public class ScRedGiftBag
    {
        public PsRedGiftBag bag;
    }

    /// <summary>
    /// The account's cash balance.
    /// </summary>
    public class PsRedGiftBag
    {
        public double balance;
    }

    public class CsRedGiftQuestState
    {
        public int redPacketType;
    }

    /// <summary>
    /// stateCode 0: a packet of this type waits to be opened with redPacketToken.
    /// </summary>
    public class ScRedGiftQuestState
    {
        public int redPacketType;
        public string redPacketToken;
        public int stateCode;
    }

    /// <summary>
    /// Opens (giveUp 0) or gives up (giveUp 1) the packet of the token.
    /// </summary>
    public class CsRedGiftOpenReward
    {
        public string redPacketToken;
        public int giveUp;
    }

    public class ScRedGiftOpenReward
    {
        public double amount;
        public PsRedGiftBag bag;
    }

    /// <summary>
    /// Withdraws amount from the balance to the given Alipay account.
    /// </summary>
    public class CsRedGiftExchange
    {
        public double amount;
        public string account;
        public string realName;
        public string phone;
    }

    /// <summary>
    /// resultCode 0 means accepted; bag is the balance after it.
    /// </summary>
    public class ScRedGiftExchange
    {
        public int resultCode;
        public PsRedGiftBag bag;
    }

    public class CsRedGiftExchangeHistory
    {
    }

    public class ScRedGiftExchangeHistory
    {
        public List<PsRedGiftExchangeOrder> orders;
    }

    public class PsRedGiftExchangeOrder
    {
        public double amount;
        public string account;
        public long createTime;
    }
}
