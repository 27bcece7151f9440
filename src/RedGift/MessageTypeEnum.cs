/*
 * Holds the opcode strings that name each kind of request and response exchanged with the server.
 * NetworkConfiguration pairs each value with a client message type and a server message type. The
 * string values, not the field names, are what get mapped and sent, and they mix naming styles, so
 * each one must be kept exactly as written.
 */
using System;

namespace RedGift
{
    /// <summary>
    /// These are static readonly strings rather than enum members, so each field's value is itself
    /// the key passed to MessageMapping.
    /// </summary>
    public class MessageTypeEnum
    {
        // 客户端 登录socail
        public static readonly String account_signInSocial = "account_sign_in_social";
        // 客户端 连接社交账号
        public static readonly String account_connectSocial = "account_connectSocial";
        // 客户端 查询账号关联的social账号连接
        public static readonly String account_getSocialConnections = "account_getSocialConnections";
        //客户端 保活
        public static readonly String system_keepAlive = "system_keep_alive";
        // 服务端 错误返回
        public static readonly String system_error = "system_error";
        // 客户端 上报信息
        public static readonly String system_clientReport = "system_client_report";
        //客户端 获得game option value
        public static readonly String system_getGameOptionValue = "system_getGameOptionValue";
        //客户端 获得系统gpv
        public static readonly String system_getGpvGameOptions = "system_getGpvGameOptions";
        // 红包任务-获取红包背包
        public static readonly String redQuest_getQuestBag = "redHong_m103001";
        // 红包任务-获取任务状态
        public static readonly String redQuest_getQuestState = "redHong_m103002";
        // 红包任务-红包领取状态上报
        public static readonly String redQuest_claimQuestReward = "redHong_m103003";
        // 红包任务-兑换金币
        public static readonly String redQuest_exchangeGem = "redHong_m103004";
        // 红包任务-获取兑换历史
        public static readonly String redQuest_getExchangeOrders = "redHong_m103005";
    }
}
