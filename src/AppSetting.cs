/*
 * Holds app options set in the inspector: the channel, a language that defaults to Chinese, and an
 * ad flag.
 */
using UnityEngine;

public class AppSetting : MonoSingleton<AppSetting>
{
    public Enums.Channel channel;

    public SystemLanguage language = SystemLanguage.Chinese;

    public bool isAd = true;

}
