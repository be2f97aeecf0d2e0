using System.Windows.Forms;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState
{
    partial class WGMPState
    {
        private readonly object guard = new object();
        
        public string PluginID
        {
            get
            {
                return "AECA3437-EEE9-42b9-A6A5-DE45A74C41AC";
            }
        }

        public string PluginFriendlyName
        {
            get
            {
                return CultureStrings.PluginName;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return isInitialized;
            }
        }
    };
}
