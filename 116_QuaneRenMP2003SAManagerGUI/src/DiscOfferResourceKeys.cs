/*
 * Holds the resource-key strings for the texts of the promotional discount list window and of its
 * add/modify window. Each constant's value equals its own name, so a key used in code finds the
 * resource entry of the same name.
 */
namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Ключи строк UIResurces окна акционных скидок (DiscOfferForm).
    /// </summary>
    public static class UIResourceString
    {
        /// <summary>
        /// The four error keys pair with the add, delete, modify and restore actions on a discount
        /// offer.
        /// </summary>
        public const string AddDiscOfferError = "AddDiscOfferError";
        public const string DeleteDiscOfferError = "DeleteDiscOfferError";
        public const string ModifyDiscOfferError = "ModifyDiscOfferError";
        public const string RestoreDiscOfferError = "RestoreDiscOfferError";
        public const string Discount_ThereAreBoundRecordsToDelNot = "Discount_ThereAreBoundRecordsToDelNot";
        public const string NameOfDiscOffer = "NameOfDiscOffer";
        public const string OfferDateColumnText = "OfferDateColumnText";
        public const string OfferTimeColumnText = "OfferTimeColumnText";
        /// <summary>
        /// A pair of keys, one for each state of the show/hide deleted records toggle.
        /// </summary>
        public const string HideDeletedRecords = "HideDeletedRecords";
        public const string ShowDeletedRecords = "ShowDeletedRecords";
    }

    /// <summary>
    /// Ключи строк UIResurces окна изменения акционной скидки (UpdateDiscOfferForm).
    /// </summary>
    public static class UIResourcesKeys
    {
        /// <summary>
        /// Separate header keys let the same update window title itself for adding or for modifying
        /// an offer.
        /// </summary>
        public const string UpdateDiscOfferForm_AddingFormHeader = "UpdateDiscOfferForm_AddingFormHeader";
        public const string UpdateDiscOfferForm_ModificationFormHeader = "UpdateDiscOfferForm_ModificationFormHeader";
        /// <summary>
        /// Column-header keys for the values grid (condition and value columns) and for the
        /// time-ranges grid.
        /// </summary>
        public const string UpdateDiscOfferFormValuesGridBoxConditionColumn = "UpdateDiscOfferFormValuesGridBoxConditionColumn";
        public const string UpdateDiscOfferFormValuesGridBoxValuesColumn = "UpdateDiscOfferFormValuesGridBoxValuesColumn";
        public const string UpdateDiscOfferFormTimeGridBoxTimeRangesColumn = "UpdateDiscOfferFormTimeGridBoxTimeRangesColumn";
        /// <summary>
        /// The remaining keys name warning and error messages of the update window; changing a
        /// constant's value breaks the lookup unless the resource entry is renamed as well.
        /// </summary>
        public const string UpdateDiscOfferFormValuesGridBox_AddingConditionWarning = "UpdateDiscOfferFormValuesGridBox_AddingConditionWarning";
        public const string UpdateDiscOfferForm_DisapprovalOfDiscountTimeNarrowingMessage = "UpdateDiscOfferForm_DisapprovalOfDiscountTimeNarrowingMessage";
        public const string UpdateDiscOfferForm_DiscountOfferNameWasNotDefinedMessage = "UpdateDiscOfferForm_DiscountOfferNameWasNotDefinedMessage";
        public const string UpdateDiscOfferForm_InvalidDiscountDateTypeException = "UpdateDiscOfferForm_InvalidDiscountDateTypeException";
        public const string UpdateDiscOfferForm_InvalidGateForDiscountingOfferMessage = "UpdateDiscOfferForm_InvalidGateForDiscountingOfferMessage";
        public const string UpdateDiscOfferForm_OfferActionDateWasNotFoundMessage = "UpdateDiscOfferForm_OfferActionDateWasNotFoundMessage";
        public const string UpdateDiscOfferForm_OfferActionTimeWasNotFoundMessage = "UpdateDiscOfferForm_OfferActionTimeWasNotFoundMessage";
        public const string UpdateDiscOfferForm_PresenceDeletedDiscountOfferMessage = "UpdateDiscOfferForm_PresenceDeletedDiscountOfferMessage";
        public const string UpdateDiscOfferForm_PresenceDiscountOfferMessage = "UpdateDiscOfferForm_PresenceDiscountOfferMessage";
        public const string UpdateDiscOfferForm_ValuesAndConditionsDidnNotWasFound = "UpdateDiscOfferForm_ValuesAndConditionsDidnNotWasFound";
    }
}
