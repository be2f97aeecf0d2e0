/*
 * Pairs a numeric code page with the display name shown for it; SettingsMain fills its
 * CodepageList with these, and code 0 carries the "<Default>" label.
 */
namespace QuaneRen.MP2003.MobileDataServer.Service.WebGate
{
    public struct CogepageItem
    {
        public CogepageItem(int code, string name)
        {
            this.code = code;
            this.name = name;
        }

        private int code;
        private string name;

        public string Name
        {
            set { this.name = value; }
            get { return this.name; }
        }

        public int Code
        {
            set { this.code = value; }
            get { return this.code; }
        }
    }
}
