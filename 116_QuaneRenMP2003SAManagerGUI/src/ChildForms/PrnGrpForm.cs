/*
 * Printer group directory tied to one sales point. The sales point id is stored on the domain
 * before the base form receives it, and it can be changed later, which triggers a reload.
 */
using QuaneRen.MP2003.SAManager.Domain;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	/// <summary>
	/// Группы принтеров точки продаж, выбранной при открытии (PRNGRP.SAREAID), с принтером каждая.
	/// </summary>
	public class PrnGrpForm : DirectoryForm
	{
		/// <summary>
		/// Has two keys, matching the two labels in order.
		/// </summary>
		private static readonly int[] EmptyMessageKeys = { (int)Consts.ResourceKeys.UpdatePrnGrpForm.PrnGrpNameWasNotEnteredMessageText, (int)Consts.ResourceKeys.UpdatePrnGrpForm.ThereAreNoPrinterMessageText };

		public PrnGrpForm(IPrnGrpFormDomain domain, int? sareaId)
			: base(Prepare(domain, sareaId), "Группы принтеров", Labels(), 1)
		{
			Name = "PrnGrpForm";
		}

		private static string[] Labels()
		{
			return new string[] { "Наименование", "Принтер" };
		}

		protected override UpdateDirectoryForm CreateUpdateForm(UserActionType action, int id)
		{
			string text = UIResourceManager.GetString(action == UserActionType.Add
				? (int)Consts.ResourceKeys.UpdatePrnGrpForm.AddPrnGrpFormText
				: (int)Consts.ResourceKeys.UpdatePrnGrpForm.ModifyPrnGrpFormText);
			return new UpdateDirectoryForm(this, action, domain, id, text, Labels(), EmptyMessageKeys, 0);
		}

		/// <summary>Точка продаж, выбранная в главном окне.</summary>
		public void SetSareaId(int? sareaId)
		{
			domain.SareaId = sareaId;
			// Reloads at once so the list reflects the new id; a null id is passed through
			// unchanged.
			LoadData();
		}

		/// <summary>
		/// Runs inside the constructor initializer, where no statement can come before the base
		/// call, so SareaId is set before DirectoryForm sees the domain.
		/// </summary>
		private static IDirectoryFormDomain Prepare(IDirectoryFormDomain domain, int? sareaId)
		{
			domain.SareaId = sareaId;
			return domain;
		}
	}
}
