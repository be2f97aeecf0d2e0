/*
 * Maps cash-desk functions to keyboard shortcuts, preset with Escape and F7. Set replaces an
 * entry, and a function that was never set reads back as Keys.None.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	public partial class CashProfile
	{
		/// <summary>
		/// Быстрые клавиши функций кассы (FastKeys): клавиша функции, которую форма принимает
		/// без своей кнопки. Функция без клавиши - Keys.None.
		/// </summary>
		public class FastKeyCollection
		{
			private readonly Dictionary<FastKeys, FastKey> keys = new Dictionary<FastKeys, FastKey>();

			internal FastKeyCollection()
			{
				Set(FastKeys.KeyEsc, Keys.Escape, "Выход");
				Set(FastKeys.PrintUserRepotrs, Keys.F7, "Отчеты принтера");
			}

			public void Set(FastKeys function, Keys key, string name)
			{
				// The dictionary indexer overwrites, so calling Set again for a function replaces
				// its earlier key and name.
				keys[function] = new FastKey((int)function, key, name, name);
			}

			public FastKey this[FastKeys function]
			{
				get
				{
					FastKey key;
					if (!keys.TryGetValue(function, out key))
					{
						// Built fresh on every read and never stored, so changes to it do not
						// persist and each call returns a new object.
						key = new FastKey((int)function, Keys.None, function.ToString(), string.Empty);
					}
					return key;
				}
			}
		}

		private readonly FastKeyCollection cashFastKeys = new FastKeyCollection();

		/// <summary>Быстрые клавиши функций кассы.</summary>
		public FastKeyCollection CashFastKeys
		{
			get { return cashFastKeys; }
		}
	}
}
