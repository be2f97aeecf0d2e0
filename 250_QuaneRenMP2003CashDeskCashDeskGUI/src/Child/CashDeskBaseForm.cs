using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Нажатая быстрая клавиша формы; IsCommit - клавиша обработана.
	/// </summary>
	public class FastKeyPressedEventArgs : EventArgs
	{
		public FastKeyPressedEventArgs(Keys key)
		{
			Key = key;
		}

		public Keys Key { get; private set; }

		public bool IsCommit { get; set; }
	}

	/// <summary>
	/// Форма кассы с быстрыми клавишами: кнопки (FlatButton) получают клавишу и её название
	/// (InitFastButton), RegisterFastKeys делает набор клавиш формы текущим; нажатие клавиши
	/// набора - событие FastKeyPressed.
	/// </summary>
	public class CashDeskBaseForm : LocalizableForm
	{
		public delegate void FastKeyPressedEventHandler(object sender, FastKeyPressedEventArgs e);

		/// <summary>Нажата клавиша из набора формы.</summary>
		public event FastKeyPressedEventHandler FastKeyPressed;

		private readonly List<FastKey> pending = new List<FastKey>();
		private readonly Dictionary<Keys, FastKey> fastKeys = new Dictionary<Keys, FastKey>();

		/// <summary>Текущие быстрые клавиши формы.</summary>
		public FastKey[] CurrentFastKeys
		{
			get { return new List<FastKey>(fastKeys.Values).ToArray(); }
		}

		public CashDeskBaseForm()
		{
			KeyPreview = true;
		}

		protected void InitFastButton(FlatButton button, FastKey fastKey)
		{
			InitFastButton(button, fastKey, false, false, true, true);
		}

		/// <summary>
		/// Кнопка команды fastKey: текст - клавиша и название (showKeyOnly - только клавиша),
		/// isDefault - кнопка по Enter, visible - видимость, showDescription - описание в подсказке.
		/// </summary>
		protected void InitFastButton(FlatButton button, FastKey fastKey, bool showKeyOnly, bool isDefault, bool visible, bool showDescription)
		{
			button.Tag = fastKey;
			button.Text = showKeyOnly ? fastKey.KeyName : fastKey.KeyName + " - " + fastKey.Name;
			button.Visible = visible;
			if (isDefault)
			{
				AcceptButton = button;
			}
			if (showDescription && !string.IsNullOrEmpty(fastKey.Description))
			{
				new ToolTip().SetToolTip(button, fastKey.Description);
			}
			pending.Add(fastKey);
		}

		/// <summary>
		/// Клавиша функции кассы fastKey из профиля (без кнопки).
		/// </summary>
		protected void InitFastButton(FastKeys fastKey, bool visible)
		{
			FastKey key = CashProfile.GetUniqueInstance().CashFastKeys[fastKey];
			if (key != null && key.Key != Keys.None)
			{
				pending.Add(key);
			}
		}

		/// <summary>
		/// Клавиши, заданные InitFastButton, становятся набором формы.
		/// </summary>
		protected void RegisterFastKeys()
		{
			fastKeys.Clear();
			foreach (FastKey key in pending)
			{
				fastKeys[key.Key] = key;
			}
			pending.Clear();
		}

		/// <summary>
		/// Клавиша key: если она из набора формы - FastKeyPressed; true - клавиша обработана.
		/// </summary>
		public bool PressFastKey(Keys key)
		{
			FastKeyPressedEventHandler handler = FastKeyPressed;
			if (handler == null || !fastKeys.ContainsKey(key))
			{
				return false;
			}
			FastKeyPressedEventArgs e = new FastKeyPressedEventArgs(key);
			handler(this, e);
			return e.IsCommit;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (PressFastKey(keyData))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
