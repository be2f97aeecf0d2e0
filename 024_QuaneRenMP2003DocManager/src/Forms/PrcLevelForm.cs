/*
 * Lists the alive price levels of a given trading point in the shared picker, with no search line.
 * In select mode, OK stores the chosen level in PrcLevel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Уровни цен торговой точки.
	/// </summary>
	internal class PrcLevelForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private PrcLevel selected;

		public PrcLevel PrcLevel
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(SArea sarea, ModeType mode)
		{
			// A null point gives an empty array, so the picker shows nothing and OK stays
			// disabled.
			PrcLevel[] levels = sarea == null ? new PrcLevel[0] : sarea.LoadAlivePrcLevel();
			DialogResult result = ShowItems("Уровни цен", levels, selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (PrcLevel)SelectedItem;
			return result;
		}
	}
}
