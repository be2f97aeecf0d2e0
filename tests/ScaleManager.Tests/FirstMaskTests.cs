using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.Mask;
using Xunit;

namespace ScaleManager.Tests
{
	/// <summary>
	/// A first mask from the shipped bin/DefaultMask.msk (its front directory ART): in 073's main form a
	/// back directory is added through its dialog and Сохранить saves; the back fields linked, the saved mask reads a back
	/// row into ART as the data pump's MaskParser does with MaskFileName. Needs an X display (xvfb-run -a).
	/// </summary>
	[Collection("FileSettings")]
	public class FirstMaskTests
	{
		static void Call(Form form, string method)
		{
			typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(form, null);
		}

		[Fact]
		public void AMaskMadeFromTheDefaultMaskIsSavedAndReadsBackRows()
		{
			string mask = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "qr_sc_first.msk");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DefaultMask.msk"), mask, true);
			string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MaskEditor.xml");
			File.Delete(settings);
			FileSettings.Init(settings);
			FileSettings.SetParameter("LastMask", mask);

			Exception error = null;
			bool saved = false;
			Thread ui = new Thread(delegate()
			{
				Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { if (error == null) error = e.Exception; };
				MainForm form = new MainForm();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				bool started = false;
				timer.Tick += delegate
				{
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name.Contains("MessageBox"));
					if (box != null)
					{
						// the exit's question (Mono's bindings leave the added row edited): No, it was saved
						box.DialogResult = DialogResult.No;
						return;
					}
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f is AddBackDir);
					if (dialog != null)
					{
						dialog.Controls.Find("backDirName", true).Single().Text = "GOODS";
						dialog.BeginInvoke((MethodInvoker)delegate { ((Button)dialog.AcceptButton).PerformClick(); });
						return;
					}
					if (!form.Visible || started)
						return;
					started = true;
					form.BeginInvoke((MethodInvoker)delegate
					{
						try
						{
							// on the back directories' page (its grid shown), where a back directory is added
							((TabControl)form.Controls.Find("tabControl1", true).Single()).SelectedIndex = 2;
							Call(form, "AddBackDir");
							Call(form, "SaveMask");
							saved = true;
						}
						catch (Exception e)
						{
							if (error == null) error = e.InnerException ?? e;
						}
						form.Close();
					});
				};
				timer.Start();
				Application.Run(form);
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			ui.Start();
			Assert.True(ui.Join(60000));
			Assert.Null(error);
			Assert.True(saved);

			MaskParser parser = new MaskParser();
			parser.Open(mask);
			Assert.NotNull(parser.Mask.BackDirs.FindByBackDirName("GOODS"));
			// the links the field dialogs make: ART from GOODS, each front field from a back field or its default
			parser.SetFrontSourceDir("ART", "GOODS");
			foreach (MaskDataset.FrontFieldsRow field in parser.Mask.FrontDirs.FindByFrontDirName("ART").GetFrontFieldsRows())
			{
				if (field.UseDefault)
					continue;
				MaskDataset.BackFieldsRow back = parser.NewBackField("GOODS");
				back.FieldName = "B_" + field.FieldName;
				back.FieldType = field.FieldType;
				field.BackFieldId = back.BackFieldId;
			}
			Assert.Empty(CheckForm.Check(parser.Mask));
			parser.Save();

			MaskParser pump = new MaskParser();
			pump.Open(mask);
			DataTable goods = new DataTable("GOODS");
			foreach (MaskDataset.BackFieldsRow back in pump.Mask.BackDirs.FindByBackDirName("GOODS").GetBackFieldsRows())
				goods.Columns.Add(back.FieldName, back.FieldType == MaskParser.FieldTypeString ? typeof(string) : typeof(int));
			goods.Columns.Add("mask_updatenum", typeof(int));
			DataRow row = goods.NewRow();
			foreach (DataColumn column in goods.Columns)
				row[column] = column.DataType == typeof(string) ? (object)"Чай" : 7;
			goods.Rows.Add(row);
			DataTable art = pump.ParseTableForRead(goods, "ART");
			Assert.Equal(7, art.Rows[0]["ARTID"]);
			Assert.Equal("Чай", art.Rows[0]["ARTNAME"]);
			Assert.Equal(0, Convert.ToInt32(art.Rows[0]["DELFLAG"]));
		}
	}
}
