namespace QuaneRen.MP2003.Wrappers
{
    /// <summary>
    /// Касса их кассового профиля
    /// </summary>
    public class CashProfileInfo
    {
        /// <summary>
        /// Both values are fixed at construction because the type has no setters.
        /// </summary>
        public CashProfileInfo(int profileId, string profileName)
        {
            ProfileId = profileId;
            ProfileName = profileName;
        }

        public int ProfileId { get; }
        public string ProfileName { get; }

        /// <summary>The same as ProfileId (the web gate's and the scanners' plug-ins name it so).</summary>
        public int ProfileID
        {
            get { return ProfileId; }
        }
    }
}
