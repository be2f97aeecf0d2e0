/*
 * Holds small data types for a cash-desk profile form: a cash parameter shown by its caption, an
 * element's color pair with its profile keys, a template holder, a read-only key-capture text box
 * and a serializable list of banknote and coin denominations. The template holder stores only raw
 * bytes. Each read builds a fresh band template or FastReport report from those bytes, and
 * assigning one serializes it back. Edits to a returned object are therefore kept only if it is
 * assigned again.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FastReport;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Параметр кассы (CashPvg) в дереве группы: флажок узла - его значение, тексты - подпись узла и
	/// подсказка.
	/// </summary>
	public class CashParameter
	{
		private CashPvg parameterKey;
		private string shortDescription;
		private string longDescription;

		public CashParameter(CashPvg parameterKey, string shortDescription, string longDescription)
		{
			this.parameterKey = parameterKey;
			this.shortDescription = shortDescription;
			this.longDescription = longDescription;
		}

		public CashPvg ParameterKey
		{
			get { return parameterKey; }
		}

		/// <summary>
		/// Returns the same field as ParameterKey; both names give one value.
		/// </summary>
		public CashPvg CashPvg
		{
			get { return parameterKey; }
		}

		public string ShortDescription
		{
			get { return shortDescription; }
		}

		public string LongDescription
		{
			get { return longDescription; }
		}

		/// <summary>
		/// Returns the short caption, so any control that shows the object through ToString
		/// displays that caption.
		/// </summary>
		public override string ToString()
		{
			return shortDescription;
		}
	}

	/// <summary>Цвета элемента экрана кассы: фон и текст и их ключи (UserColors) в профиле.</summary>
	public class ElementsColor
	{
		private Color backColor;
		private Color foreColor;
		private UserColors backColorKey;
		private UserColors foreColorKey;

		public ElementsColor(Color backColor, Color foreColor, UserColors backColorKey, UserColors foreColorKey)
		{
			this.backColor = backColor;
			this.foreColor = foreColor;
			this.backColorKey = backColorKey;
			this.foreColorKey = foreColorKey;
		}

		/// <summary>
		/// The colors can change while the keys stay fixed, since the keys name the profile entries
		/// the colors belong to.
		/// </summary>
		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}

		public UserColors BackColorKey
		{
			get { return backColorKey; }
		}

		public UserColors ForeColorKey
		{
			get { return foreColorKey; }
		}
	}

	/// <summary>
	/// Шаблон профиля (CashBPvg): байты шаблона из полос (Type - TemplateType.Base) или отчёта FastReport
	/// (Type - TemplateType.FastReport) под ключом профиля.
	/// </summary>
	public class TemplateData
	{
		private byte[] templateBytes;
		private CashBPvg key;
		private TemplateType templateType;
		private FrxDataSet frxDataSet;
		/// <summary>
		/// Only the report-and-dataset constructor sets this flag, and it alone decides Type, so an
		/// object from the first constructor always reports Base whatever templateType it was
		/// given.
		/// </summary>
		private bool isFastReport;

		public TemplateData(byte[] templateBytes, CashBPvg key, TemplateType templateType)
		{
			this.templateBytes = templateBytes;
			this.key = key;
			this.templateType = templateType;
		}

		public TemplateData(byte[] templateBytes, FrxDataSet frxDataSet, CashBPvg key)
		{
			this.templateBytes = templateBytes;
			this.frxDataSet = frxDataSet;
			this.key = key;
			isFastReport = true;
		}

		public CashBPvg Key
		{
			get { return key; }
		}

		public TemplateType Type
		{
			get { return isFastReport ? TemplateType.FastReport : TemplateType.Base; }
		}

		public byte[] TemplateBytes
		{
			get { return templateBytes; }
		}

		/// <summary>Шаблон из байтов (пустой шаблон своего типа, если байтов нет); присваивание сохраняет его байты.</summary>
		public ChequeBodyTemplate Template
		{
			get
			{
				if (isFastReport)
					return null;
				// A new template is built on every read; with null bytes it is an empty template
				// of the stored templateType.
				ChequeBodyTemplate template = new ChequeBodyTemplate(templateType);
				if (templateBytes != null)
				{
					MemoryStream stream = new MemoryStream(templateBytes);
					template.LoadState(stream);
					stream.Close();
				}
				return template;
			}
			set
			{
				// Assigning to a FastReport-backed holder is silently ignored; a null value on a
				// band holder throws when SaveState is called.
				if (isFastReport)
					return;
				MemoryStream stream = new MemoryStream();
				value.SaveState(stream);
				templateBytes = stream.ToArray();
				stream.Close();
			}
		}

		/// <summary>Отчёт из байтов, привязанный к своим таблицам; присваивание сохраняет его байты.</summary>
		public TfrxReport FastReport
		{
			get
			{
				if (!isFastReport)
					return null;
				// Every read creates and clears a separate report object, so two reads never share
				// one instance.
				TfrxReportClass report = new TfrxReportClass();
				report.ClearReport();
				report.ClearDatasets();
				if (templateBytes != null)
				{
					MemoryStream stream = new MemoryStream(templateBytes);
					// Dialogs and the progress window are turned off before loading.
					report.DisableDialogs = true;
					report.ShowProgress = false;
					report.Terminated = false;
					report.LoadReportFromStream(stream);
					stream.Close();
				}
				// The dataset is attached to each report the getter builds, so callers get it with
				// its tables already bound.
				if (frxDataSet != null)
				{
					frxDataSet.UnbindFromReport(report);
					frxDataSet.BindToReport(report);
				}
				return report;
			}
			set
			{
				if (!isFastReport)
					return;
				MemoryStream stream = new MemoryStream();
				value.SaveReportToStream(stream);
				templateBytes = stream.ToArray();
				stream.Close();
			}
		}
	}
}

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Поле клавиши: показывает клавишу (KeyCombination) и берёт нажатую в нём клавишу.
	/// </summary>
	public class KeyCombinationTextBox : System.Windows.Forms.TextBox
	{
		private System.Windows.Forms.Keys keyCombination;

		public event System.EventHandler KeyCombinationChanged;

		public KeyCombinationTextBox()
		{
			// Read-only so typing inserts no characters; the key is taken only through OnKeyDown.
			ReadOnly = true;
		}

		public System.Windows.Forms.Keys KeyCombination
		{
			get { return keyCombination; }
			set
			{
				keyCombination = value;
				Text = value.ToString();
			}
		}

		/// <summary>
		/// Treating every key as input lets Tab, arrows and Enter reach OnKeyDown instead of moving
		/// focus.
		/// </summary>
		protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
		{
			return true;
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// KeyCode has no modifiers, so pressing Ctrl+S stores S and shows "S".
			KeyCombination = e.KeyCode;
			e.Handled = true;
			// Suppressing the key press keeps a KeyPress event from following this key.
			e.SuppressKeyPress = true;
			// Copying the delegate to a local keeps the null check and the call on the same value.
			System.EventHandler handler = KeyCombinationChanged;
			if (handler != null)
				handler(this, System.EventArgs.Empty);
		}
	}

	/// <summary>
	/// Настройки калькулятора сдачи кассы (CashBPvg.CalcSettings): номиналы купюр и монет.
	/// </summary>
	[System.Serializable]
	public class CashCalculatorData
	{
		/// <summary>
		/// The lists are created with the object and the getters return them directly, so callers
		/// edit them in place.
		/// </summary>
		private System.Collections.Generic.List<decimal> bonds = new System.Collections.Generic.List<decimal>();
		private System.Collections.Generic.List<decimal> coins = new System.Collections.Generic.List<decimal>();

		public System.Collections.Generic.List<decimal> Bonds
		{
			get { return bonds; }
		}

		public System.Collections.Generic.List<decimal> Coins
		{
			get { return coins; }
		}

		/// <summary>Номиналы по умолчанию.</summary>
		public void SetDefault()
		{
			// Clearing first keeps repeated calls from duplicating the denominations.
			bonds.Clear();
			bonds.AddRange(new decimal[] { 5, 10, 20, 50, 100, 200, 500 });
			coins.Clear();
			coins.AddRange(new decimal[] { 0.01m, 0.02m, 0.05m, 0.1m, 0.2m, 0.5m, 1, 2 });
		}
	}
}
