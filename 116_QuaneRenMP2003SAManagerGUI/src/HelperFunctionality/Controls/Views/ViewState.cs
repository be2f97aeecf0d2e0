namespace QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views
{
    /// <summary>
    /// Состояние кнопок окна списка (к ним привязаны кнопки ShowTemplateView).
    /// </summary>
    public class ViewState
    {
        private string showHideButtonText = "";

        public string ShowHideButtonText { get { return showHideButtonText; } set { showHideButtonText = value ?? ""; } }
        public bool AddButtonIsEnabled { get; set; }
        public bool DeleteButtonIsEnabled { get; set; }
        public bool ModifiButtonIsEnabled { get; set; }
        public bool RestoreButtonIsEnabled { get; set; }
        public bool AddButtonIsVisible { get; set; }
        public bool DeleteButtonIsVisible { get; set; }
        public bool ModifiButtonIsVisible { get; set; }
        public bool ShowHideDeletedButtonIsVisible { get; set; }
        public bool RestoreDeletedButtonIsVisible { get; set; }
    }

    /// <summary>
    /// Состояние кнопок окна групп и записей.
    /// </summary>
    public class GrpViewState : ViewState
    {
        private string showHideGrpButtonText = "";

        public string ShowHideGrpButtonText { get { return showHideGrpButtonText; } set { showHideGrpButtonText = value ?? ""; } }
        public bool AddGrpButtonIsEnabled { get; set; }
        public bool DeleteGrpButtonIsEnabled { get; set; }
        public bool ModifiGrpButtonIsEnabled { get; set; }
        public bool RestoreGrpButtonIsEnabled { get; set; }
        public bool ShowDeletedGroup { get; set; }
        public bool AddGrpButtonIsVisible { get; set; }
        public bool DeleteGrpButtonIsVisible { get; set; }
        public bool ModifiGrpButtonIsVisible { get; set; }
        public bool ShowHideDeletedGrpButtonIsVisible { get; set; }
        public bool RestoreDeletedGrpButtonIsVisible { get; set; }
    }
}
