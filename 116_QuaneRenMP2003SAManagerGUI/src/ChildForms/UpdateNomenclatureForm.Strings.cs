/*
 * Gives readable names to the resource keys the nomenclature form shows. Each constant is taken
 * from the ResourceKeys.UpdateNomenclatureForm enum and cast to int, the key type that
 * UIResourceManager.GetString takes elsewhere. An enum member cast to int is a compile-time
 * constant, so the members can be const and can be used wherever a constant is required.
 * Renumbering the enum changes these keys with it.
 */
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.UpdateNomenclatureForm;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public partial class UpdateNomenclatureForm
	{
		/// <summary>Тексты окна товара (ключи UIResurces 200-224).</summary>
		private static class Strings
		{
			/// <summary>
			/// Window captions for the add, edit and restore modes.
			/// </summary>
			public const int AddingCaption = (int)Keys.AddFormText;
			public const int EditingCaption = (int)Keys.ModifyFormText;
			public const int RestoringCaption = (int)Keys.RestoreFormText;
			/// <summary>
			/// Pack grid column headers; the second constant, named ArtId, takes the pack price
			/// header key.
			/// </summary>
			public const int PackDataGridPackNameColumnHeaderText = (int)Keys.PackNameHeaderText;
			public const int PackDataGridPackArtIdColumnHeaderText = (int)Keys.PackPriceHeaderText;
			/// <summary>
			/// Validation messages: an empty pack list, an empty or wrong Art code, an Art code or
			/// name already used by a live or a deleted record, and a missing TaxGrp, offer, ModGrp
			/// or default pack.
			/// </summary>
			public const int PackDataGridIsEmptyErrorMessage = (int)Keys.ThereIsNoPackMessageText;
			public const int ArtCodeEmptyErrorMessage = (int)Keys.ArtCodeWasNotEnteredMessageText;
			public const int ArtCodeWrongErrorMessage = (int)Keys.ArtCodeContainsNotAllowedSymbolsMessageTaxt;
			public const int ArtCodeAlreadyExistsErrorMessage = (int)Keys.ArtWithSameCodeIsPresentInDbAndIsNotDeletedMessageText;
			public const int ArtCodeInArchivErrorMessage = (int)Keys.ArtWithSameCodeIsPresentInDbAndIsDeletedMessageText;
			public const int ArtNameEmptyErrorMessage = (int)Keys.ArtNameWasNotEnteredMessageText;
			public const int ArtNameAlreadyExistsErrorMessage = (int)Keys.ArtWithSameNameIsPresentInDbAndIsNotDeletedMessageText;
			public const int ArtNameInArchivErrorMessage = (int)Keys.ArtWithSameNameIsPresentInDbAndIsDeletedMessageText;
			public const int TaxGrpEmptyErrorMessage = (int)Keys.TaxGrpWasNotSelectedMessageText;
			public const int OfferEmptyErrorMessage = (int)Keys.OfferWasNotSelectedMessageText;
			public const int ModGrpEmptyErrorMessage = (int)Keys.ModGrpWasNotSelectedMessageText;
			public const int DefaultPackEmptyErrorMessage = (int)Keys.DefPackWasNotSelectedMessageText;
			/// <summary>
			/// Confirmation before a pack is deleted, and errors for a failed pack delete, a failed
			/// pack change or an offer that was not chosen.
			/// </summary>
			public const int DeletePackConfirmationMessage = (int)Keys.DeletePack;
			public const int DeletePackErrorMessage = (int)Keys.PackWasNotDeletedMessageText;
			public const int ModifyPackErrorMessage = (int)Keys.PackWasNotModifiedMessageText;
			public const int ChooseOfferErrorMessage = (int)Keys.OfferWasNotChoosenMessageText;
		}
	}
}
