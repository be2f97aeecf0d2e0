using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.GUI;
using QuaneRen.MP2003.SAManager.GUI.ChildForms;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
using Xunit;

namespace SAManager.Tests
{
	/// <summary>
	/// The drop-down lists of the dialogs that «Добавить» opens in the binary data, hot key, cashier and
	/// client group windows have items high enough for a line of their font, as Mono lays an item's text out (a whole
	/// line or nothing: a designer's ItemHeight = 13 left every item blank). Needs an X display.
	/// </summary>
	[Collection("SAManager")]
	public class DropDownListTests
	{
		public DropDownListTests(SAManagerFixture fixture)
		{
		}

		[Fact]
		public void TheAddDialogsListsHaveRoomForALineOfTheirFont()
		{
			SAManagerProfile.GetInstance().LoadSettings();
			List<string> blank = new List<string>();
			List<string> opened = new List<string>();
			string log = "";
			int quiet = 0;
			// A progress window an earlier test left open is not this test's.
			foreach (Form open in Application.OpenForms)
				earlier.Add(open);
			Thread thread = new Thread(delegate()
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					// As a user, act on a dialog once its data is in: no progress window for three ticks.
					quiet = Busy() ? 0 : quiet + 1;
					if (quiet < 3)
						return;
					foreach (Form open in Application.OpenForms)
						if (open.Visible && open.Modal && open.CancelButton != null && !opened.Contains(open.GetType().Name))
						{
							opened.Add(open.GetType().Name);
							foreach (ComboBox list in Lists(open))
								using (Graphics g = list.CreateGraphics())
								using (StringFormat format = new StringFormat(StringFormatFlags.LineLimit))
								{
									int chars, lines;
									g.MeasureString("Ag", list.Font, new SizeF(list.DropDownWidth, list.ItemHeight), format, out chars, out lines);
									if (lines == 0)
										blank.Add(open.GetType().Name + "." + list.Name);
								}
							open.BeginInvoke(new MethodInvoker(((Button)open.CancelButton).PerformClick));
							quiet = 0;
						}
				};
				timer.Start();
				Form[] windows =
				{
					new BinaryDataForm(DomainsManager.GetInstance().BinaryDataFormDomain),
					new ArtHotKeyForm(DomainsManager.GetInstance().ArtHotKeyFormDomain),
					new CashierForm(DomainsManager.GetInstance().CashierFormDomain),
					new ClntGrpForm(DomainsManager.GetInstance().ClntGrpFormDomain)
				};
				try
				{
					foreach (Form window in windows)
					{
						// The window loads its list behind a progress window; «Добавить» is pressed once that has gone.
						window.Show();
						for (int still = 0; still < 30; still = Busy() ? 0 : still + 1)
						{
							Application.DoEvents();
							Thread.Sleep(20);
						}
						quiet = 0;
						((Button)window.Controls.Find("addButton", true)[0]).PerformClick();
						window.Close();
					}
				}
				catch (Exception ex)
				{
					log = ex.ToString();
				}
				timer.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			Assert.True(thread.Join(90000));
			Assert.Equal("", log);
			Assert.Equal(4, opened.Count);
			Assert.Equal(new string[0], blank);
		}

		private readonly List<Form> earlier = new List<Form>();

		private bool Busy()
		{
			foreach (Form open in Application.OpenForms)
				if (open.Visible && open is SplashForm && !earlier.Contains(open))
					return true;
			return false;
		}

		private static IEnumerable<ComboBox> Lists(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control is ComboBox)
					yield return (ComboBox)control;
				foreach (ComboBox inner in Lists(control))
					yield return inner;
			}
		}
	}
}
