/*
 * Holds the keys that the sales area window passes to its resource lookup to get caption and
 * message strings. Each constant's value is the same text as its own name, so a key and its
 * identifier read alike.
 */
namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Names of the UIResurces strings that the sales area window looks up by name.
    /// </summary>
    public static class UIResourceStringName
    {
        /// <summary>
        /// The first three keys pick the window caption for the add, edit and restore modes of the
        /// same form.
        /// </summary>
        public const string UpdateSareaForm_AddWindowCaption = "UpdateSareaForm_AddWindowCaption";
        public const string UpdateSareaForm_EditWindowCaption = "UpdateSareaForm_EditWindowCaption";
        public const string UpdateSareaForm_RestoreWindowCaption = "UpdateSareaForm_RestoreWindowCaption";
        /// <summary>
        /// The remaining keys name message strings that are fetched at run time by this exact text,
        /// so changing a value here needs the matching resource entry renamed too.
        /// </summary>
        public const string UpdateSareaForm_NoSareaName = "UpdateSareaForm_NoSareaName";
        public const string UpdateSareaForm_ExistsSareaName = "UpdateSareaForm_ExistsSareaName";
        public const string UpdateSareaForm_AlreadyExistsBlockedSarea = "UpdateSareaForm_AlreadyExistsBlockedSarea";
        public const string UpdateSareaForm_NoFirm = "UpdateSareaForm_NoFirm";
        public const string UpdateSareaForm_NoSareaWarehouse = "UpdateSareaForm_NoSareaWarehouse";
        public const string UpdateSareaForm_NoCashProfile = "UpdateSareaForm_NoCashProfile";
        public const string UpdateSareaForm_NoSareaPrn = "UpdateSareaForm_NoSareaPrn";
        public const string UpdateSareaForm_NoSareaPrcLevel = "UpdateSareaForm_NoSareaPrcLevel";
        public const string UpdateSareaForm_NoSareaArtSet = "UpdateSareaForm_NoSareaArtSet";
        public const string UpdateSareaForm_NoCurrency = "UpdateSareaForm_NoCurrency";
        public const string UpdateSareaForm_CanNotDeletDefultPrcLevel = "UpdateSareaForm_CanNotDeletDefultPrcLevel";
    }
}
