/*
 * Collects the resource-key names for the messages, splash labels and button captions of the
 * alternative group window; every value repeats its constant's name, so it must match an entry in
 * the resources.
 */
namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.ControlHelpers
{
    /// <summary>
    /// Names of the UIResurces strings of the alternative group window (ExtGrpForm).
    /// </summary>
    public static class ConstantDeliver
    {
        public const string AddExtGrpErrorInfo = "AddExtGrpErrorInfo";
        public const string ExtGrpModifyErrorInfo = "ExtGrpModifyErrorInfo";
        public const string ExtGrpRestoreErrorInfo = "ExtGrpRestoreErrorInfo";
        public const string ExtGrpDeleteErrorInfo = "ExtGrpDeleteErrorInfo";
        public const string ExtGrpQuestForDel = "ExtGrpQuestForDel";
        public const string ExtGrpDelNoSelectExtGrp = "ExtGrpDelNoSelectExtGrp";
        /// <summary>
        /// Each splash-label key is followed by the keys of the companion messages for the same
        /// operation.
        /// </summary>
        public const string ExtGrpCopyRecordSplashLabel = "ExtGrpCopyRecordSplashLabel";
        public const string ExtGrpCopyRecordNoSelectArt = "ExtGrpCopyRecordNoSelectArt";
        public const string ExtGrpCopyAllArtNoSelectArt = "ExtGrpCopyAllArtNoSelectArt";
        public const string ExtGrpDeleteSplashLabel = "ExtGrpDeleteSplashLabel";
        public const string ExtGrpDeleteNoSelectArt = "ExtGrpDeleteNoSelectArt";
        public const string ExtGrpDeleteAllNoSelectArt = "ExtGrpDeleteAllNoSelectArt";
        /// <summary>
        /// Two captions for the show/hide-deleted button, one for each state it toggles between.
        /// </summary>
        public const string ExtGrpUpdateShowDelButtonHideText = "ExtGrpUpdateShowDelButtonHideText";
        public const string ExtGrpUpdateShowDelButtonShowText = "ExtGrpUpdateShowDelButtonShowText";
    }
}
