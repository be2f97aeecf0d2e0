/*
 * Runs the dialog that adds, modifies or restores one questionnaire. OnStart picks the caption for
 * the action type. It then loads the questionnaire (or a blank one) and the sales areas
 * asynchronously and passes both to the view. On SaveData the name is checked and trimmed, the
 * matching gate call runs asynchronously, and the view closes after that call returns.
 * View_SaveData relies on clientForm having been assigned by OnStart's load.
 */
using System;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.ClientFormManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Presenters
{
    /// <summary>
    /// Questionnaire dialog's presenter: loads the questionnaire (a new one for id -1) and the sales
    /// areas, and saves on the dialog's SaveData; the dialog closes once the save went through.
    /// </summary>
    public class AddModifyClientFormParametersPresenter : BasePresenter<IAddModifyClientFormParametersView>
    {
        private readonly ClientFormManagementGate gate = new ClientFormManagementGate();
        private readonly int clientFormId;
        private readonly UserActionType userActionType;
        /// <summary>
        /// The same object is handed to the view and later saved. The save reads Name from this
        /// object, not from the view.
        /// </summary>
        private ClientForm clientForm;

        public AddModifyClientFormParametersPresenter(IAddModifyClientFormParametersView view, int clientFormId, UserActionType userActionType)
            : base(view)
        {
            this.clientFormId = clientFormId;
            this.userActionType = userActionType;
            View.SaveData += new EventHandler(View_SaveData);
        }

        protected override void OnStart()
        {
            // Add gives the add caption and Restore the restore caption; every other action gets
            // the modify caption.
            Keys caption = userActionType == UserActionType.Add ? Keys.AddClientFormCaptionText
                : userActionType == UserActionType.Restore ? Keys.RestoreClientFormCaptionText : Keys.ModifyClientFormCaptionText;
            View.CaptionText = UIResourceManager.GetString((int)caption);
            PerformDbOperationAnisochronously(delegate
            {
                // Add never queries the gate. For the other actions, an id that returns null also
                // falls back to a new questionnaire with an empty name.
                clientForm = userActionType == UserActionType.Add ? null : gate.GetClientForm(clientFormId);
                if (clientForm == null)
                {
                    clientForm = new ClientForm();
                    clientForm.Name = "";
                }
                View.ClientForm = clientForm;
                View.Sareas = gate.GetSareas();
            });
        }

        private void View_SaveData(object sender, EventArgs e)
        {
            // A name of "   " trims to length 0, so the user gets a message and nothing is written
            // to the database.
            if (string.IsNullOrEmpty(clientForm.Name) || clientForm.Name.Trim().Length == 0)
            {
                View.DoOperationTheViewThread(() => SAMessage.ShowInformation(UIResourceManager.GetString((int)Keys.EnterClientFormNameMessage)));
                return;
            }
            // The trimmed name is what gets saved: "  Q1 " is stored as "Q1".
            clientForm.Name = clientForm.Name.Trim();
            PerformDbOperationAnisochronously(delegate
            {
                if (userActionType == UserActionType.Add)
                    gate.Add(clientForm);
                else if (userActionType == UserActionType.Restore)
                    gate.Restore(clientForm);
                else
                    gate.Modify(clientForm);
                // Close sits after the gate call inside the same delegate, so an exception from
                // Add, Restore or Modify skips it.
                View.DoOperationTheViewThread(View.Close);
            });
        }
    }
}
