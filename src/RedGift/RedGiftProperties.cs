/*
 * Holds the red-gift settings. RedGiftConfiguration fills it and binds it for injection. The
 * defaults apply when no environment is bound, and redGiftEnabled then stays false.
 */
namespace RedGift
{
    public class RedGiftProperties
    {
        /// <summary>
        /// RedGiftConfiguration sets this to "ios", "android" or "windows", and it is sent with GPV
        /// requests.
        /// </summary>
        public string runtimePlatform { get; set; }

        /// <summary>
        /// Set from Application.version during configuration.
        /// </summary>
        public string versionName { get; set; }
        
        ///  1 --网页签名; 2 --sdk
        public int hbType { get; set; } = 2;

        /// 微信appId类型--android
        public string providerAndroid { get; set; } = "60";

        /// 微信appId类型--ios
        public string providerIos { get; set; } = "61";

        /// 活动规则文件
        public string ruleFileUrl { get; set; } = "http://cdn.example/seaport/notice/notice.html";
        /// <summary>
        /// A plain field, unlike its neighbours. Only an environment value of 1 makes it true.
        /// </summary>
        public bool redGiftEnabled;

        /// 是否显示
        public bool clientShow = true;

        /// 系统配置的gameId，ball2k
        public string gpvOptionGameId { get; set; } = "ball2k";
    }
}
