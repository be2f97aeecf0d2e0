/*
 * Holds a directory's full path, which is set once in the constructor and can only be read
 * afterwards.
 */
namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
    public class SettingsDirSync
    {
        private string dirFullPath;

        public SettingsDirSync(string dirFullPath)
        {
            this.dirFullPath = dirFullPath;
        }

        public string DirFullPath
        {
            get { return dirFullPath; }
        }
    }
}
