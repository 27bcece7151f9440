/*
 * Holds the Chinese notice strings shown to the user, grouped under R.strings. RedGiftManager
 * dispatches some of them with Notice events. Note that account_not_sign_in holds a
 * network-failure message.
 */
namespace RedGift
{
    public class R
    {
        public static class strings
        {
            public static string account_not_sign_in = "网络连接失败";
            public static string balance_not_enough = "余额不足";
            public static string exchange_success = "提现申请成功";
            public static string exchange_amount_error = "请输入提现金额";
            public static string exchange_account_error = "请输入支付宝账号";
            public static string exchange_real_name_error = "请输入真实姓名";
            public static string exchange_phone_error = "请输入手机号";
        }
    }
}
