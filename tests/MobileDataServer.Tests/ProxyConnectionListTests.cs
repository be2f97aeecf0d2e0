/*
 * Drives the proxy's main form through a whole editing session with one WinForms timer on the UI
 * thread, run twice on fresh STA threads. Each tick first answers whatever dialog is open, the
 * login, the device form or a message box, and otherwise advances step: 0 and 2 open «Добавить», 1
 * and 3 wait a tick, 4 records both rows and edits row 0, 5 removes row 1, and 6 or 7 records the
 * remaining row and quits. step also tells the device form what to fill, and it is not reset
 * between runs, so the first run stops after 6 and the second starts at 7. Snapshots gather in
 * seen and are compared after both runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.MobileDataServer;
using QuaneRen.MP2003.MobileDataServer.Proxy;
using Xunit;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// 079's connection list from the program's start: a TCP/IP and an IrDA connection added through
	/// «Добавить», each shown under its headings; the first one's port changed with «Редактировать», the second removed
	/// with «Удалить», and bin/ProxyServerSettings.xml follows; started again over that file, the program lists the kept
	/// row, selected, with «Редактировать», «Удалить», the block check box and the grid's menu enabled.
	/// Needs an X display (xvfb-run -a).
	/// </summary>
	[Collection("ProxySettingsFile")]
	public class ProxyConnectionListTests
	{
		/// <summary>
		/// Matches a visible open form by part of its type name rather than the exact name.
		/// </summary>
		static Form Shown(string typeName)
		{
			return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains(typeName) && f.Visible);
		}

		/// <summary>
		/// Renders a row as heading: value pairs over the visible columns only, the shape the
		/// expected strings use.
		/// </summary>
		static string Row(DataGridView grid, int row)
		{
			return string.Join(" | ", grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible)
				.Select(c => c.HeaderText + ": " + grid.Rows[row].Cells[c.Index].FormattedValue));
		}

		[Fact]
		public void ConnectionsShowUnderTheirHeadingsAndAreChangedAndRemoved()
		{
			// Without a settings file the first run's grid starts empty, so its rows are exactly
			// the two added.
			File.Delete(ProxyServerSettingsDataSet.FilePath);
			List<string> seen = new List<string>();
			Exception error = null;
			int step = 0;
			ThreadStart run = delegate()
			{
				// An exception on the UI thread is stored and ends the message loop, and
				// Assert.Null reports it after the join.
				Application.ThreadException += (sender, e) => { error = e.Exception; Application.ExitThread(); };
				MainForm main = new MainForm();
				DataGridView grid = (DataGridView)main.Controls.Find("dtgvConnections", true)[0];
				Func<string, Button> button = name => (Button)main.Controls.Find(name, true)[0];
				// BeginInvoke posts the click, so the tick handler returns before the button's
				// handler runs.
				Action<string> click = name => main.BeginInvoke((MethodInvoker)delegate { button(name).PerformClick(); });
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 100;
				timer.Tick += delegate
				{
					try
					{
						Form login = Shown("PasswordForm"), device = Shown("ManageDeviceForm"), box = Shown("MessageBox");
						if (login != null)
						{
							login.Controls.OfType<TextBox>().Single().Text = "admin";
							((Button)login.AcceptButton).PerformClick();
						}
						else if (device != null)
						{
							// Step 3 is the second add, so it picks device type index 1 and the
							// name IrDA-1; step 5 is the edit, which keeps the parameter text and
							// only sets port 3102.
							if (step == 3)
								((ComboBox)device.Controls.Find("cbxDeviceType", true)[0]).SelectedIndex = 1;
							TextBox parameter = (TextBox)device.Controls.Find("edtParameterString", true)[0];
							if (step != 5)
								parameter.Text = step == 3 ? "IrDA-1" : "127.0.0.1";
							((NumericUpDown)device.Controls.Find("nudIPPort", true)[0]).Value = step == 5 ? 3102 : 3101;
							((Button)device.AcceptButton).PerformClick();
						}
						else if (box != null)
							box.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
						else if (step == 0 || step == 2)
						{
							// step is raised before the click, so the device form that opens sees
							// 1 for the first add and 3 for the second, and the next idle tick
							// moves it on to 2 or 4.
							step++;
							click("btnAddConnection");
						}
						else if (step == 1 || step == 3)
							step++;
						else if (step == 4)
						{
							seen.Add(Row(grid, 0));
							seen.Add(Row(grid, 1));
							seen.Add("enabled: " + button("btnChangeConnection").Enabled + " " + button("btnRemoveConnection").Enabled);
							// Setting CurrentCell picks the row that the following button acts on.
							grid.CurrentCell = grid.Rows[0].Cells[1];
							step++;
							click("btnChangeConnection");
						}
						else if (step == 5)
						{
							grid.CurrentCell = grid.Rows[1].Cells[1];
							step++;
							click("btnRemoveConnection");
						}
						else if (step == 6 || step == 7)
						{
							// RowCount prefixes the snapshot, so the expected "1:" shows that the
							// removal left one row.
							seen.Add(grid.RowCount + ": " + Row(grid, 0));
							if (step == 7)
								seen.Add("current " + grid.CurrentRow.Index + ", enabled: " + string.Join(" ",
									new Control[] { button("btnChangeConnection"), button("btnRemoveConnection"),
									main.Controls.Find("chckbxBlockConnection", true)[0] }.Select(c => c.Enabled)
									.Concat(grid.ContextMenuStrip.Items.OfType<ToolStripMenuItem>().Select(i => i.Enabled))));
							step++;
							timer.Stop();
							// Quitting through the menu ends Application.Run, which lets the
							// thread finish and the join return.
							main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.OfType<ToolStripItem>())
								.First(i => i.Name == "tsmiQuit").PerformClick();
						}
					}
					catch (Exception e)
					{
						// The message carries the step and the snapshots so far, so a failure
						// shows where the session stopped.
						error = new Exception("step " + step + " " + string.Join("; ", seen), e);
						timer.Stop();
						Application.ExitThread();
					}
				};
				timer.Start();
				Application.Run(main);
				timer.Dispose();
			};
			// The second start reads the kept row from the settings file that the first one saved.
			for (int start = 0; start < 2; start++)
			{
				Thread ui = new Thread(run);
				ui.SetApartmentState(ApartmentState.STA);
				ui.Start();
				Assert.True(ui.Join(60000));
				Assert.Null(error);
			}

			try
			{
				Assert.Equal(new string[] {
					"Тип подключения: Сетевой порт (TCP/IP) | Состояние: Остановлено | Параметры: 127.0.0.1:3101",
					"Тип подключения: Инфракрасный порт (IrDA) | Состояние: Остановлено | Параметры: IrDA-1",
					"enabled: True True",
					"1: Тип подключения: Сетевой порт (TCP/IP) | Состояние: Остановлено | Параметры: 127.0.0.1:3102",
					"1: Тип подключения: Сетевой порт (TCP/IP) | Состояние: Остановлено | Параметры: 127.0.0.1:3102",
					"current 0, enabled: True True True True True True" }, seen);
				// A fresh ProxyServerSettings reads the file, which must hold just the edited
				// TCP/IP device with port 3102.
				SocketDeviceSettings saved = Assert.IsType<SocketDeviceSettings>(Assert.Single(new ProxyServerSettings().Devices));
				Assert.Equal(3102, saved.IPPort);
			}
			finally
			{
				File.Delete(ProxyServerSettingsDataSet.FilePath);
			}
		}
	}
}
