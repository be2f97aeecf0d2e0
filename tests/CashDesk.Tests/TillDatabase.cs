using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Forms;
using QuaneRen.MP2003.Globals;

namespace CashDesk.Tests
{
	/// <summary>
	/// A till database like the README's sample (local profile naming the Simple GUI and 038's emulator as
	/// printer, cashier password 1 with the Sale permission, an article with barcode and price 45.00), and the settings
	/// file 033 writes, pointed at it.
	/// </summary>
	internal static class TillDatabase
	{
		public const string Barcode = "4600000000017";

		public static CashDeskDatabase Create(string name, params string[] more)
		{
			List<string> rows = new List<string>();
			rows.Add("INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Касса')");
			rows.Add("INSERT INTO CASHPROFILESPVG (CASHPROFILEID, CASHPROFILESPVGKEY, CASHPROFILESPVGVALUE) VALUES (1, 9, 'admin')");
			rows.Add("INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID, GUINAME) VALUES (1, 'Основной', 1, 1, 1, 'Касса 1', 1, 'Simple')");
			rows.Add("INSERT INTO LOCALDEVICE (PROFILEID, DEVICEID, DEVICETYPE, DEVICENAME) VALUES (1, 1, 1, 'BDA1C227-3FE0-4156-8929-00B5AF8CC025')");
			rows.Add("INSERT INTO LOCALSUBSYSTEM (PROFILEID, SUBSYSTEM, DEVICEID) VALUES (1, 1, 1)");
			rows.Add("INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Кассиры', 0)");
			rows.Add("INSERT INTO CASHIERPVG (CASHIERGRPID, CASHIERPVGKEY, CASHIERPVGVALUE) VALUES (1, 253, 1)");
			rows.Add("INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERNAME, CASHIERKEY, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (1, 1, 'Кассир', '1', 0, 0)");
			rows.Add("INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1)");
			rows.Add("INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1)");
			rows.Add("INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Barcode + "', 10)");
			rows.Add("INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0)");
			rows.AddRange(more);
			return new CashDeskDatabase(name, rows.ToArray());
		}

		/// <summary>
		/// The program's settings as 033 writes them on first start, its database being db: the till's keys and the
		/// DBConst keys the data holder opens by.
		/// </summary>
		public static void UseSettings(CashDeskDatabase db)
		{
			string file = Path.Combine(Path.GetTempPath(), "qr_tillapp_settings.xml");
			File.Delete(file);
			FileSettings.Init(file);
			System.Collections.Hashtable con = db.ConParam();
			FileSettings.SetParameter(Const.FileSetting.dbTypeCashDesk, DBType.Firebird.ToString());
			FileSettings.SetParameter(Const.FileSetting.srvLocationFB, (string)con[DBConst.srvLocation]);
			FileSettings.SetParameter(Const.FileSetting.dbNameFB, (string)con[DBConst.dbName]);
			FileSettings.SetParameter(Const.FileSetting.loginFB, (string)con[DBConst.login]);
			FileSettings.SetParameter(Const.FileSetting.pswFB, (string)con[DBConst.psw]);
			FileSettings.SetParameter(DBConst.waitBeforeConnect, 1);
			foreach (string key in new string[] { DBConst.dbType, DBConst.srvLocation, DBConst.dbName, DBConst.login, DBConst.psw })
			{
				FileSettings.SetParameter(key, (string)con[key]);
			}
		}
	}

	/// <summary>
	/// Answers the till's MessageForm dialogs while a test runs on this thread: each one shown is read and closed
	/// (a question is declined).
	/// </summary>
	internal sealed class MessageCatcher : IDisposable
	{
		public readonly List<string> Texts = new List<string>();
		/// <summary>The texts whose lines the box showed cut (its label lower than the text).</summary>
		public readonly List<string> Cut = new List<string>();
		readonly Timer timer = new Timer();

		public MessageCatcher()
		{
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					MessageForm message = form as MessageForm;
					if (message != null && message.Visible)
					{
						Texts.Add(message.MessageText);
						Label label = message.Controls.OfType<Label>().First();
						if (TextRenderer.MeasureText(message.MessageText, label.Font, new System.Drawing.Size(label.Width, 0), TextFormatFlags.WordBreak).Height > label.Height)
						{
							Cut.Add(message.MessageText);
						}
						message.DialogResult = DialogResult.Cancel;
					}
				}
			};
			timer.Start();
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
