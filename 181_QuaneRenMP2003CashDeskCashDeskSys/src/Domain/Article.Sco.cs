using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class Article
	{
		/// <summary>
		/// GTIN маркируемого товара: строковое свойство упаковки с ключом GtinKey (в справочниках кассы
		/// его нет - пусто).
		/// </summary>
		public string Gtin
		{
			get { return Pack.GetStringProperty((SyncConst.StrProperty.PropertyKey)Package.GtinKey); }
		}

		/// <summary>Свойства группы свойств упаковки (NUMPROPERTY/STRPROPERTY).</summary>
		internal static void ReadProperties(IMPDataBase db, int propertyGrpId, Dictionary<int, decimal> numbers, Dictionary<int, string> strings)
		{
			LoadProperties(db, propertyGrpId, numbers, strings);
		}

		public partial class Package
		{
			/// <summary>Ключ числового свойства вида маркировки: 1 - СИ, 2 - УКЗ, 3 - СИ или УКЗ.</summary>
			internal const int MarkKindKey = 40;

			/// <summary>Ключ строкового свойства GTIN.</summary>
			internal const int GtinKey = 40;

			private int MarkKind
			{
				get { return (int)GetNumberProperty((SyncConst.NumProperty.PropertyKey)MarkKindKey); }
			}

			/// <summary>Нужен код СИ (средство идентификации).</summary>
			public bool NeedSiEnter
			{
				get { return MarkKind == 1; }
			}

			/// <summary>Нужен код УКЗ.</summary>
			public bool NeedUkzEnter
			{
				get { return MarkKind == 2; }
			}

			/// <summary>Нужен код СИ или УКЗ.</summary>
			public bool NeedSiOrUkzEnter
			{
				get { return MarkKind == 3; }
			}

			/// <summary>Двоичное свойство упаковки (картинка): в справочниках кассы их нет - null.</summary>
			public byte[] GetImageArray(SyncConst.BinaryProperty.PropertyKey key)
			{
				return null;
			}
		}
	}
}
