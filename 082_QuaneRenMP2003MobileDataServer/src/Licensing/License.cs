using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.Licensing
{
    /// <summary>
    /// Licence modules whose connection counts the server reports to the data server's pump
    /// (keys of PumpLicConnections), numbered as the data server's licence parameters.
    /// </summary>
    public enum MPLicModules
    {
        CashDeskClient = 1,
        CashDeskScaleEmulator = 2
    }

    /// <summary>
    /// Licence helpers the server calls.
    /// </summary>
    public static class License
    {
        /// <summary>
        /// Working places of a system type marked in STATIONACTIVITY (a place counts while its
        /// mark is fresher than ActiveTimeout).
        /// </summary>
        public static class ActivityService
        {
            public static readonly TimeSpan ActiveTimeout = TimeSpan.FromMinutes(3);

            public static int GetStationsCount(IMPDataBase dataBase, SystemType systemType)
            {
                QueryParamCollection parameters = new QueryParamCollection();
                string sql = string.Format("select count(*) from STATIONACTIVITY where SYSTEMTYPE={0}SYSTEMTYPE and ISACTIVE=1 and LASTACTIVETIME>={0}LASTACTIVETIME",
                    QueryParam.ParamsPref);
                parameters.Add(new QueryParam("STATIONACTIVITY", "SYSTEMTYPE", "SYSTEMTYPE", (int)systemType));
                parameters.Add(new QueryParam("STATIONACTIVITY", "LASTACTIVETIME", "LASTACTIVETIME",
                    (DateTime.Now - ActiveTimeout).ToLogDate()));
                return Convert.ToInt32(((IMPDbCommandExecuter)dataBase).GetScalar(new PrepQuery(sql, parameters)));
            }
        }
    }
}
