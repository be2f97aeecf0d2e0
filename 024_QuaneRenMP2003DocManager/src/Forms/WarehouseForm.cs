/*
 * Picker for warehouses that either loads all of them or shows a list the caller passes in. The
 * Warehouse property is both the preselected record and, after OK, the chosen one. Any other
 * result leaves it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Documents;
using QuaneRen.MP2003.Documents.Domain;

namespace QuaneRen.MP2003.DocManager.Forms
{
	/// <summary>
	/// Справочник складов (все, либо переданный список).
	/// </summary>
	internal class WarehouseForm : PickerForm
	{
		public enum ModeType { ViewMode, SelectMode }

		private Warehouse selected;

		public Warehouse Warehouse
		{
			get { return selected; }
			set { selected = value; }
		}

		public DialogResult Execute(ModeType mode)
		{
			return Execute(mode, Warehouse.LoadAll(Program.UserSession));
		}

		public DialogResult Execute(ModeType mode, Warehouse[] warehouses)
		{
			DialogResult result = ShowItems("Склады", warehouses, selected, mode != ModeType.ViewMode, false);
			if (result == DialogResult.OK)
				selected = (Warehouse)SelectedItem;
			return result;
		}
	}
}
