/*
 * Builds the plugin settings window with three side-by-side lists: groups, the functions of the
 * selected group, and the parameters of the selected function. Each list has its own create, edit
 * and delete buttons. Each view is drawn by a ListViewReflector from a List field, so every
 * refresh first refills the field and then calls ReflectAll. Refreshes cascade: ShowGroups clears
 * functions through ShowFunctions(null), which clears parameters through ShowParameters(null), and
 * selecting a group or function fills the next list. Button handlers call the SettingsProvider and
 * refresh only when it reports success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSql.GUI
{
	/// <summary>
	/// Настройки плагина: группы, функции выбранной группы, параметры выбранной функции и
	/// список соединений. Каждое изменение сразу записывается через SettingsProvider.
	/// </summary>
	internal class SettingsForm : Form
	{
		private readonly SettingsProvider provider;
		private readonly bool isReadOnly;
		private readonly ListView groupsListView = new ListView();
		private readonly ListView functionsListView = new ListView();
		private readonly ListView parametersListView = new ListView();
		private readonly ListViewReflector<Group> groupsReflector;
		private readonly ListViewReflector<Function> functionsReflector;
		private readonly ListViewReflector<Parameter> parametersReflector;
		/// <summary>
		/// Backing lists the reflectors draw from; they must hold the new items before ReflectAll
		/// runs, or the views show the old rows.
		/// </summary>
		private readonly List<Group> groups = new List<Group>();
		private readonly List<Function> functions = new List<Function>();
		private readonly List<Parameter> parameters = new List<Parameter>();

		public SettingsForm(SettingsProvider provider, ConnectionsController connectionsController, bool isReadOnly)
		{
			this.provider = provider;
			this.isReadOnly = isReadOnly;
			Text = CultureStrings.PluginName;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(780, 420);

			Button connectionsButton = new Button();
			connectionsButton.Text = "Соединения...";
			connectionsButton.SetBounds(8, 8, 120, 24);
			// Connections are edited entirely through the provider; this form keeps no list of
			// them.
			connectionsButton.Click += delegate { this.provider.SetConnections(); };
			Controls.Add(connectionsButton);

			Button closeButton = new Button();
			closeButton.Text = "Закрыть";
			closeButton.DialogResult = DialogResult.OK;
			closeButton.SetBounds(692, 388, 80, 24);
			Controls.Add(closeButton);
			// As CancelButton, the close button also answers Esc, and both ways close the form
			// with DialogResult.OK.
			CancelButton = closeButton;

			// Columns start at x 8, 266 and 524; each list is 250 wide, which leaves an 8-pixel
			// gap (8 + 250 + 8 = 266).
			SetupList(groupsListView, "Группы", 8, new string[] { "Группа", "Соединение" });
			SetupList(functionsListView, "Функции", 266, new string[] { "Функция", "Активна" });
			SetupList(parametersListView, "Параметры", 524, new string[] { "Параметр", "Поле" });

			AddButtons(8, new EventHandler(AddGroupClick), new EventHandler(EditGroupClick), new EventHandler(DeleteGroupClick));
			AddButtons(266, new EventHandler(AddFunctionClick), new EventHandler(EditFunctionClick), new EventHandler(DeleteFunctionClick));
			AddButtons(524, new EventHandler(AddParameterClick), new EventHandler(EditParameterClick), new EventHandler(DeleteParameterClick));

			groupsReflector = new ListViewReflector<Group>(groups, groupsListView,
				delegate(Group g) { return new ListViewItem(new string[] { g.Name, g.Connection == null ? string.Empty : g.Connection.Name }); });
			functionsReflector = new ListViewReflector<Function>(functions, functionsListView,
				delegate(Function f) { return new ListViewItem(new string[] { f.Name, f.IsActive ? "+" : string.Empty }); });
			parametersReflector = new ListViewReflector<Parameter>(parameters, parametersListView,
				delegate(Parameter p) { return new ListViewItem(new string[] { p.Name, p.TableName + "." + p.FieldName }); });
			// Only group and function selection drive the cascade; the parameter selection is read
			// by its handlers when they run.
			groupsReflector.OnSelectedItemChanged += delegate(object sender, Group group) { ShowFunctions(group); };
			functionsReflector.OnSelectedItemChanged += delegate(object sender, Function function) { ShowParameters(function); };
			// Fills the group list at once, so the window opens with groups shown and the other
			// two lists empty.
			ShowGroups();
		}

		private void SetupList(ListView listView, string caption, int left, string[] columns)
		{
			Label label = new Label();
			label.Text = caption;
			label.SetBounds(left, 40, 250, 18);
			Controls.Add(label);
			listView.View = View.Details;
			listView.FullRowSelect = true;
			listView.MultiSelect = false;
			listView.HideSelection = false;
			foreach (string column in columns)
				listView.Columns.Add(column, 120);
			listView.SetBounds(left, 60, 250, 290);
			Controls.Add(listView);
		}

		private void AddButtons(int left, EventHandler add, EventHandler edit, EventHandler delete)
		{
			string[] texts = new string[] { "Создать", "Изменить", "Удалить" };
			EventHandler[] handlers = new EventHandler[] { add, edit, delete };
			for (int i = 0; i < texts.Length; i++)
			{
				Button button = new Button();
				button.Text = texts[i];
				// Buttons step by 84: for the first column they sit at 8, 92 and 176, and the last
				// one (80 wide) ends at 256, inside the list's span of 8 to 258.
				button.SetBounds(left + i * 84, 356, 80, 24);
				button.Click += handlers[i];
				// In read-only mode only the middle button (i == 1, edit) stays enabled; create
				// and delete are disabled.
				button.Enabled = i == 1 || !isReadOnly;
				Controls.Add(button);
			}
		}

		private Group SelectedGroup
		{
			// Null when nothing is selected, so each handler tests a single value.
			get { return groupsReflector.IsSelected ? groupsReflector.SelectedItem : null; }
		}

		private Function SelectedFunction
		{
			get { return functionsReflector.IsSelected ? functionsReflector.SelectedItem : null; }
		}

		private void ShowGroups()
		{
			// Reloads all groups from the provider, then empties the lower lists through
			// ShowFunctions(null).
			groups.Clear();
			groups.AddRange(provider.Groups);
			groupsReflector.ReflectAll();
			ShowFunctions(null);
		}

		private void ShowFunctions(Group group)
		{
			// The provider loads the group's functions into GroupFunctions, which is read right
			// after, so this call must come first.
			provider.LoadGroupFunctions(group);
			functions.Clear();
			functions.AddRange(provider.GroupFunctions);
			functionsReflector.ReflectAll();
			ShowParameters(null);
		}

		private void ShowParameters(Function function)
		{
			parameters.Clear();
			// A null function (nothing selected) leaves the parameter list empty.
			if (function != null)
				parameters.AddRange(function.Parameters);
			parametersReflector.ReflectAll();
		}

		private static bool Confirm(string question)
		{
			// True only when the user answers Yes.
			return MessageBox.Show(question, CultureStrings.DeleteRequest, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		private void AddGroupClick(object sender, EventArgs e)
		{
			Group group;
			// The created group itself is not used here; the whole group list is reloaded when the
			// provider reports success.
			if (provider.CreateNewGroup(out group))
				ShowGroups();
		}

		private void EditGroupClick(object sender, EventArgs e)
		{
			Group group = SelectedGroup;
			// The provider may replace the group through ref; the list is reloaded rather than
			// patched.
			if (group != null && provider.SetGroup(ref group))
				ShowGroups();
		}

		private void DeleteGroupClick(object sender, EventArgs e)
		{
			Group group = SelectedGroup;
			if (group != null && Confirm(CultureStrings.GroupDeleteQuestion))
			{
				// Deletes, then reloads the group list, which also clears the function and
				// parameter lists.
				provider.DeleteGroup(group);
				ShowGroups();
			}
		}

		private void AddFunctionClick(object sender, EventArgs e)
		{
			Group group = SelectedGroup;
			Function function;
			// A function can only be created inside a selected group. Afterwards only that group's
			// functions are reloaded, and the group list keeps its selection.
			if (group != null && provider.CreateFunction(out function, group))
				ShowFunctions(group);
		}

		private void EditFunctionClick(object sender, EventArgs e)
		{
			Function function = SelectedFunction;
			// Editing a function leaves the group selection as it was, so SelectedGroup still
			// names the group to reload.
			if (function != null && provider.SetFunction(ref function))
				ShowFunctions(SelectedGroup);
		}

		private void DeleteFunctionClick(object sender, EventArgs e)
		{
			Function function = SelectedFunction;
			if (function != null && Confirm(CultureStrings.FunctionDeleteQuestion))
			{
				provider.DeleteFunction(function);
				ShowFunctions(SelectedGroup);
			}
		}

		private void AddParameterClick(object sender, EventArgs e)
		{
			Function function = SelectedFunction;
			Parameter parameter;
			// The parameter list is rebuilt from the Parameters of this same function object.
			if (function != null && provider.AddParameter(out parameter, function))
				ShowParameters(function);
		}

		private void EditParameterClick(object sender, EventArgs e)
		{
			Function function = SelectedFunction;
			// Both a function and a parameter must be selected; otherwise the click does nothing.
			if (function == null || !parametersReflector.IsSelected)
				return;
			Parameter parameter = parametersReflector.SelectedItem;
			if (provider.SetParameter(ref parameter, function))
				ShowParameters(function);
		}

		private void DeleteParameterClick(object sender, EventArgs e)
		{
			Function function = SelectedFunction;
			if (function == null || !parametersReflector.IsSelected)
				return;
			if (Confirm(CultureStrings.ParameterDeleteQuestion))
			{
				// The parameter is taken from the selection after the user confirms and is removed
				// from the selected function.
				provider.DeleteParam(parametersReflector.SelectedItem, function);
				ShowParameters(function);
			}
		}
	}
}
