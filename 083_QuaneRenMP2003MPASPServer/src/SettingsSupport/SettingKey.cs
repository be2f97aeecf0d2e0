/*
 * Keys naming each server setting, numbered from 1, covering port, startup, root directory and SSL
 * options.
 */
namespace QuaneRen.MP2003.MPASPServer.SettingsSupport
{
    public enum SettingKey
    {
        Port = 1,
        IsStartupWithService = 2,
        DefaultIndexes = 3,
        ServerRootDir = 4,
        ServerStartPage = 5,
        IsSSLSupported = 6,
        CertificateFile = 7,
        KeyPassword = 8,
        SSLPort = 9,
    }
}
