using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// Issue 33: the cash profile editor (UpdateCashProfileForm) and its list (CashProfileForm) on their domain in 276,
	/// the sales area made on the profile, and bonus offers.
	/// </summary>
	[Collection("SAManager")]
	public class CashProfileTests
	{
		private readonly SAManagerFixture fixture;

		public CashProfileTests(SAManagerFixture fixture)
		{
			this.fixture = fixture;
		}

		#region The editor driven as the user drives it

		private static T Field<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
		}

		/// <summary>
		/// Shows the editor as the list window does (ShowDialog) on an STA thread; fill runs once the window's data is
		/// loaded (ready), then presses OK. Message boxes the editor shows are closed and their texts returned.
		/// </summary>
		private static List<string> RunEditor(Func<UpdateCashProfileForm> create, Func<UpdateCashProfileForm, bool> ready,
			Action<UpdateCashProfileForm> fill, out DialogResult result)
		{
			List<string> messages = new List<string>();
			DialogResult dialogResult = DialogResult.None;
			Exception error = null;
			Thread thread = new Thread(delegate()
			{
				try
				{
					using (UpdateCashProfileForm form = create())
					{
						bool filled = false;
						System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
						timer.Interval = 200;
						timer.Tick += delegate
						{
							foreach (Form open in new List<Form>(OpenForms()))
							{
								if (open.GetType().Name.Contains("MessageBox"))
								{
									messages.Add(MessageText(open));
									open.Close();
									// A refused save leaves the editor open: the user closes it.
									form.DialogResult = DialogResult.Cancel;
								}
							}
							if (!filled && form.Visible && ready(form))
							{
								filled = true;
								// Posted, so that the timer goes on closing the message boxes the OK button may show.
								form.BeginInvoke((MethodInvoker)delegate
								{
									fill(form);
									Field<Button>(form, "okButton").PerformClick();
								});
							}
						};
						timer.Start();
						dialogResult = form.ShowDialog();
						timer.Stop();
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(60000));
			Assert.Null(error);
			result = dialogResult;
			return messages;
		}

		private static IEnumerable<Form> OpenForms()
		{
			foreach (Form form in Application.OpenForms)
				yield return form;
		}

		private static string MessageText(Form box)
		{
			FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return field == null ? Texts(box) : (string)field.GetValue(box);
		}

		private static string Texts(Control control)
		{
			string text = control.Text;
			foreach (Control child in control.Controls)
				text += " " + Texts(child);
			return text.Trim();
		}

		/// <summary>The parameter's node in the editor's group trees (CashParameter in a group's TreeView).</summary>
		private static TreeNode ParameterNode(UpdateCashProfileForm form, CashPvg key)
		{
			foreach (TreeNode group in Field<TreeView>(form, "listOfGroupsOfCashParameters").Nodes)
			{
				TreeView tree = group.Tag as TreeView;
				if (tree == null)
					continue;
				foreach (TreeNode node in tree.Nodes)
				{
					if (((CashParameter)node.Tag).ParameterKey == key)
						return node;
				}
			}
			return null;
		}

		/// <summary>The first row of the editor's first hot-key group.</summary>
		private static DataRow FirstKeyRow(UpdateCashProfileForm form)
		{
			ComboBox groups = Field<ComboBox>(form, "keyGroupListComboBox");
			return ((DataTable)((DictionaryEntry)groups.Items[0]).Value).Rows[0];
		}

		private static int NewProfileId(UpdateCashProfileForm form)
		{
			return Field<int>(form, "currentCashProfileId");
		}

		#endregion

		/// <summary>
		/// Job 1: a profile with parameters from three groups, the admin password, a hot key and a colour is saved into the
		/// tables (keys as 180's CashProfile reads them), shows them again, is modified; another profile is deleted.
		/// </summary>
		[Fact]
		public void ProfileIsAddedShownModifiedAndAnotherDeleted()
		{
			QuaneRen.MP2003.SAManager.GUI.SAManagerProfile.GetInstance().LoadSettings();
			ICashProfileFormDomain list = fixture.Manager.CashProfileFormDomain;
			int id = -1;
			int hotKey = -1;
			DialogResult result;
			List<string> messages = RunEditor(
				delegate { return new UpdateCashProfileForm(list.IUpdateCashProfileFormDomain, UserActionType.Add, -1); },
				delegate(UpdateCashProfileForm form) { return NewProfileId(form) > 0; },
				delegate(UpdateCashProfileForm form)
				{
					id = NewProfileId(form);
					Field<TextBox>(form, "cashProfileNameTextBox").Text = "Касса ТП";
					Field<TextBox>(form, "adminPasswordTextBox").Text = "7531";
					ParameterNode(form, CashPvg.ALLOW_XREAD).Checked = true;
					ParameterNode(form, CashPvg.OnlineCheckTimeout).Checked = true;
					ParameterNode(form, CashPvg.NumberCountForRoundDiscount).Checked = true;
					DataRow keyRow = FirstKeyRow(form);
					hotKey = (int)keyRow["Key"];
					keyRow["Value"] = (int)Keys.F9;
					((ElementsColor)Field<TreeView>(form, "listOfColorElements").Nodes[0].Tag).BackColor = Color.Red;
				},
				out result);
			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, result);

			Assert.Equal("Касса ТП", fixture.Scalar("SELECT CASHPROFILENAME FROM CASHPROFILE WHERE DELFLAG = 0 AND CASHPROFILEID = " + id));
			Assert.Equal("7531", fixture.Scalar("SELECT CASHPROFILESPVGVALUE FROM CASHPROFILESPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILESPVGKEY = " + (int)CashSPvg.AdminPassword));
			foreach (CashPvg key in new CashPvg[] { CashPvg.ALLOW_XREAD, CashPvg.OnlineCheckTimeout, CashPvg.NumberCountForRoundDiscount })
				Assert.Equal(1, fixture.Scalar("SELECT CASHPROFILEPVGVALUE FROM CASHPROFILEPVG WHERE CASHPROFILEID = " + id +
					" AND CASHPROFILEPVGKEY = " + (int)key));
			Assert.Equal((int)Keys.F9, fixture.Scalar("SELECT CASHPROFILEKEYVALUE FROM CASHPROFILEKEY WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILEKEYKEY = " + hotKey));
			Assert.Equal(Color.Red.ToArgb(), fixture.Scalar("SELECT CASHPROFILECOLORVALUE FROM CASHPROFILECOLOR WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILECOLORKEY = " + (int)QuaneRen.MP2003.SAManager.Domain.Objects.UserColors.BACKGROUND_COLOR));

			// Reopened: the stored values come back; the password is changed and one parameter cleared.
			bool shown = false;
			messages = RunEditor(
				delegate { return new UpdateCashProfileForm(list.IUpdateCashProfileFormDomain, UserActionType.Modify, id); },
				delegate(UpdateCashProfileForm form) { return Field<TextBox>(form, "adminPasswordTextBox").Text.Length > 0 && FirstKeyRow(form)["Value"].Equals((int)Keys.F9); },
				delegate(UpdateCashProfileForm form)
				{
					shown = Field<TextBox>(form, "cashProfileNameTextBox").Text == "Касса ТП" &&
						ParameterNode(form, CashPvg.OnlineCheckTimeout).Checked &&
						((ElementsColor)Field<TreeView>(form, "listOfColorElements").Nodes[0].Tag).BackColor.ToArgb() == Color.Red.ToArgb();
					Field<TextBox>(form, "adminPasswordTextBox").Text = "8642";
					ParameterNode(form, CashPvg.ALLOW_XREAD).Checked = false;
				},
				out result);
			Assert.Empty(messages);
			Assert.Equal(DialogResult.OK, result);
			Assert.True(shown);
			Assert.Equal("8642", fixture.Scalar("SELECT CASHPROFILESPVGVALUE FROM CASHPROFILESPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILESPVGKEY = " + (int)CashSPvg.AdminPassword));
			Assert.Equal(0, fixture.Scalar("SELECT CASHPROFILEPVGVALUE FROM CASHPROFILEPVG WHERE CASHPROFILEID = " + id +
				" AND CASHPROFILEPVGKEY = " + (int)CashPvg.ALLOW_XREAD));

			// The list shows it; another profile is deleted from the list.
			fixture.Execute("INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (9331, 'Старая касса ТП')");
			list.ICashProfileDomain.IShow.LoadNotDeletedData();
			Assert.Equal(2, list.ICashProfileDomain.IShow.Source.Select("CASHPROFILEID IN (9331, " + id + ")").Length);
			list.ICashProfileDomain.IDelete.Delete(9331);
			list.Save();
			Assert.Equal(1, fixture.Scalar("SELECT DELFLAG FROM CASHPROFILE WHERE CASHPROFILEID = 9331"));
			list.ICashProfileDomain.IShow.LoadNotDeletedData();
			Assert.Empty(list.ICashProfileDomain.IShow.Source.Select("CASHPROFILEID = 9331"));
			list.Clear();
		}
	}
}
