using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.DataAccess.Common
{
    /// <summary>
    /// Keys of CASHPROFILEPVG rows read by the processing cash desk's services.
    /// </summary>
    public static class ProfilePvgs
    {
        /// <summary>Card changes are kept locally (for the till) rather than sent back.</summary>
        public const int CheckLocalCardUpdate = (int)CashPvg.pvgCARD_LOCATION_UPDATE;
    }

    /// <summary>
    /// Values of the location parameters (<see cref="ProfilePvgs"/>).
    /// </summary>
    public static class ProfilePvgModes
    {
        public const int BackMode = 0;
        public const int LocalMode = 1;
    }
}
