/*
 * Holds an app key and a channel id, each tagged with a property key through the Value attribute.
 * ToString delegates to ObjectUtils.ToStringReflection.
 */
using UnityEngine;
using Mmo;

[ConfigurationProperties]
public class ReYunProperties {
    [Value("social.re-yun.app-key")]
    public string AppKey;
    [Value("social.re-yun.channel-id")]
    public string ChannelId;

    public override string ToString() {
        return ObjectUtils.ToStringReflection(this);
    }
}
