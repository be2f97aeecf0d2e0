/*
 * Keys naming each alias parameter, numbered from 1, so zero matches no member.
 */
namespace QuaneRen.MP2003.MPASPServer.SettingsSupport
{
    public enum AliasParamKey
    {
        Path = 1,
        Enabled = 2,
        Description = 3,
        StartupFile = 4,
        NotFoundPagePath = 5,
    }
}
