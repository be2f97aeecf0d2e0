using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Названия и описания прав кассира: строки UIResurces с ключами CashierPermission.&lt;право&gt;.Short/.Long;
    /// без строки — имя права (описание — название).
    /// </summary>
    public static class CashierPermissionDescription
    {
        public static string GetShortDescription(CashierPermissions permission)
        {
            string text = UIResourceManager.GetString("CashierPermission." + permission + ".Short");
            return string.IsNullOrEmpty(text) ? permission.ToString() : text;
        }

        public static string GetLongDescription(CashierPermissions permission)
        {
            string text = UIResourceManager.GetString("CashierPermission." + permission + ".Long");
            return string.IsNullOrEmpty(text) ? GetShortDescription(permission) : text;
        }
    }
}
