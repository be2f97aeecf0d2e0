using System.Data;

namespace QuaneRen.MP2003.ProcessingCenter.AccountManagement
{
    /// <summary>
    /// Управление параметрами счета в системе
    /// </summary>
    interface IAccountDataSupport
    {
        /// <summary>
        /// Информация о счете
        /// </summary>
        DataRow AccountRow { get; }
    }
}
