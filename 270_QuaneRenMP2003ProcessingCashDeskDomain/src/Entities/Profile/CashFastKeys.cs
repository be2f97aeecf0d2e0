using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Быстрая клавиша: действие и код клавиши, которой оно вызывается.
	/// </summary>
	[Serializable]
	public class FastKey
	{
		private readonly FastKeys key;
		private readonly int fastKeyValue;

		public FastKey(FastKeys key, int fastKeyValue)
		{
			this.key = key;
			this.fastKeyValue = fastKeyValue;
		}

		/// <summary>
		/// Действие клавиши.
		/// </summary>
		public FastKeys KeyType
		{
			get { return key; }
		}

		/// <summary>
		/// Клавиша (System.Windows.Forms.Keys), которой вызывается действие; экраны кассы сравнивают с ней нажатую.
		/// </summary>
		public System.Windows.Forms.Keys Key
		{
			get { return (System.Windows.Forms.Keys)fastKeyValue; }
		}

		/// <summary>
		/// Код клавиши (System.Windows.Forms.Keys); 0 — клавиша не задана.
		/// </summary>
		public int FastKeyValue
		{
			get { return fastKeyValue; }
		}

		/// <summary>
		/// Надпись действия на кнопке (для действий без надписи - имя действия).
		/// </summary>
		public string Description
		{
			get
			{
				string name;
				return Names.TryGetValue(key, out name) ? name : key.ToString();
			}
		}

		private static readonly Dictionary<FastKeys, string> Names = new Dictionary<FastKeys, string>
		{
			{ FastKeys.MoveTopDocument, "Назад" }
		};

		/// <summary>
		/// Надпись клавиши на кнопке.
		/// </summary>
		public string ShortDescription
		{
			get { return fastKeyValue == 0 ? string.Empty : ((System.Windows.Forms.Keys)fastKeyValue).ToString(); }
		}

		public override bool Equals(object obj)
		{
			FastKey other = obj as FastKey;
			return other != null && other.key == key && other.fastKeyValue == fastKeyValue;
		}

		public override int GetHashCode()
		{
			return (int)key ^ (fastKeyValue << 8);
		}
	}

	/// <summary>
	/// Быстрые клавиши профиля и коды клавиш, действующие сейчас (открытыми экранами).
	/// </summary>
	[Serializable]
	public class CashFastKeys
	{
		private readonly Dictionary<FastKeys, int> keys;
		private readonly Dictionary<int, int> currentKeys = new Dictionary<int, int>();

		public CashFastKeys(Dictionary<FastKeys, int> keys)
		{
			this.keys = keys ?? new Dictionary<FastKeys, int>();
		}

		public FastKey this[FastKeys key]
		{
			get
			{
				int value;
				keys.TryGetValue(key, out value);
				return new FastKey(key, value);
			}
		}

		/// <summary>
		/// Отмечает код клавиши действующим (экраны могут регистрировать один код несколько раз).
		/// </summary>
		public void AddCurrentFastKey(int fastKeyValue)
		{
			lock (currentKeys)
			{
				int count;
				currentKeys.TryGetValue(fastKeyValue, out count);
				currentKeys[fastKeyValue] = count + 1;
			}
		}

		public void RemoveCurrentFastKey(int fastKeyValue)
		{
			lock (currentKeys)
			{
				int count;
				if (currentKeys.TryGetValue(fastKeyValue, out count))
				{
					if (count <= 1)
					{
						currentKeys.Remove(fastKeyValue);
					}
					else
					{
						currentKeys[fastKeyValue] = count - 1;
					}
				}
			}
		}

		/// <summary>
		/// Код клавиши зарегистрирован открытым экраном.
		/// </summary>
		public bool IsCurrentFastKey(int fastKeyValue)
		{
			lock (currentKeys)
			{
				return currentKeys.ContainsKey(fastKeyValue);
			}
		}
	}
}
