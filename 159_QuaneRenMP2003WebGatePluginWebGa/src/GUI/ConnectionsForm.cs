/*
 * Lists connections in a ListView that a ListViewReflector keeps in step with the given list,
 * using GetItem to turn each connection into a row. The add, edit and delete buttons call
 * ConnectionsController and reflect the whole list again only when it reports success. OK and
 * Close carry dialog results rather than handlers. OK is visible only in selection mode, where the
 * caller reads Connection after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Список соединений: создание, правка и удаление через ConnectionsController; в режиме
	/// выбора OK возвращает выбранное соединение.
	/// </summary>
	internal class ConnectionsForm : Form
	{
		private readonly ListView listView = new ListView();
		private readonly ListViewReflector<Connection> reflector;
		private readonly ConnectionsController controller;
		private readonly Button addButton = new Button();
		private readonly Button editButton = new Button();
		private readonly Button deleteButton = new Button();
		private readonly Button okButton = new Button();
		private readonly Button closeButton = new Button();
		private bool isSelectedMode;
		private Connection connection;

		public ConnectionsForm(List<Connection> connections, ConnectionsController controller, bool isReadOnly)
		{
			this.controller = controller;
			Text = "Соединения";
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			ClientSize = new Size(460, 300);
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.MultiSelect = false;
			listView.HideSelection = false;
			listView.Columns.Add("Имя", 150);
			listView.Columns.Add("СУБД", 90);
			listView.Columns.Add("Сервер", 100);
			listView.Columns.Add("База", 100);
			listView.SetBounds(8, 8, 350, 284);
			listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			Controls.Add(listView);
			AddButton(addButton, "Создать", 8, new EventHandler(AddClick));
			AddButton(editButton, "Изменить", 38, new EventHandler(EditClick));
			AddButton(deleteButton, "Удалить", 68, new EventHandler(DeleteClick));
			AddButton(okButton, "OK", 238, null);
			AddButton(closeButton, "Закрыть", 268, null);
			okButton.DialogResult = DialogResult.OK;
			closeButton.DialogResult = DialogResult.Cancel;
			CancelButton = closeButton;
			okButton.Visible = false;
			// Read-only mode disables only adding and deleting; the edit button stays enabled.
			addButton.Enabled = deleteButton.Enabled = !isReadOnly;
			reflector = new ListViewReflector<Connection>(connections, listView, new ListViewReflector<Connection>.GetListViewItemHandler(GetItem));
			reflector.ReflectAll();
		}

		/// <summary>
		/// Режим выбора соединения.
		/// </summary>
		public bool IsSelectedMode
		{
			get { return isSelectedMode; }
			set
			{
				isSelectedMode = value;
				okButton.Visible = value;
				// Only the caption changes with the mode; the button's result stays Cancel.
				closeButton.Text = value ? "Отмена" : "Закрыть";
			}
		}

		/// <summary>
		/// Выбранное соединение.
		/// </summary>
		public Connection Connection
		{
			// A current selection wins over a value set earlier. Example: set Connection to A,
			// then select row B, and the getter returns B.
			get { return reflector.IsSelected ? reflector.SelectedItem : connection; }
			set
			{
				connection = value;
				// The value is stored even when it is null, which clears the fallback without
				// touching the selection.
				if (value != null)
					reflector.SelectItem(value);
			}
		}

		private void AddButton(Button button, string text, int top, EventHandler handler)
		{
			button.Text = text;
			// Each button is 86 by 24 at x 366, to the right of the list, and is anchored right so
			// it follows the edge when the form is resized.
			button.SetBounds(366, top + 4, 86, 24);
			button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			if (handler != null)
				button.Click += handler;
			Controls.Add(button);
		}

		private static ListViewItem GetItem(Connection connection)
		{
			// The cell order must match the order the columns were added in the constructor: name,
			// DBMS, server, database.
			return new ListViewItem(new string[] { connection.Name, connection.DbType, connection.Server, connection.Database });
		}

		private void AddClick(object sender, EventArgs e)
		{
			Connection created;
			if (controller.CreateNewConnection(out created))
				reflector.ReflectAll();
		}

		private void EditClick(object sender, EventArgs e)
		{
			if (!reflector.IsSelected)
				return;
			Connection selected = reflector.SelectedItem;
			// The selection is passed by reference; after a successful edit, the list is reflected
			// again so the row shows the new values.
			if (controller.SetConnection(ref selected))
				reflector.ReflectAll();
		}

		private void DeleteClick(object sender, EventArgs e)
		{
			if (reflector.IsSelected && controller.DeleteConnection(reflector.SelectedItem))
				reflector.ReflectAll();
		}
	}
}
