using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Article
	{
		public partial class Package
		{
			/// <summary>
			/// Двоичное свойство упаковки (настройки онлайн-сервиса, картинка): тот же читатель, что GetImageArray.
			/// </summary>
			public byte[] GetBinaryProperty(SyncConst.BinaryProperty.PropertyKey key)
			{
				return GetImageArray(key);
			}
		}
	}
}
