/*
 * Keeps the list of MsgSubCond records loaded through MsgSubCondGate and edits them through the
 * view's dialog. Each load replaces the list and pushes it to the view. Add, modify and restore
 * open the dialog on a new object or on one built from the selection and, only when it is
 * confirmed, pass the gate call to PerformDbOperationAnisochronously with UpdateViewState as the
 * follow-up. Delete has no dialog. Dialog captions come from the Keys enum, while the progress
 * messages use numeric resource ids that MsgSubPresenter uses for the same operations.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using Keys = QuaneRen.MP2003.SAManager.GUI.Consts.ResourceKeys.MsgSubCondManagement;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Presenters
{
    /// <summary>
    /// Presenter for the list of message sets of the till's message service (MsgSubCondGate).
    /// </summary>
    public sealed class MsgSubCondPresenter : ShowTemplatePresenter<IMsgSubCondView>
    {
        private readonly MsgSubCondGate msgSubCondGate;
        private List<MsgSubCond> msgSubCondObjects;

        public MsgSubCondPresenter(IMsgSubCondView view) : base(view)
        {
            msgSubCondGate = new MsgSubCondGate();
            // An empty list lets WhetherThereAreItems answer false before the first load.
            msgSubCondObjects = new List<MsgSubCond>();
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // true selects deleted records; the not-deleted load below passes false to the same
            // call.
            msgSubCondObjects = msgSubCondGate.GetMsgSubCondObjects(true);
            View.MsgSubCondObjects = msgSubCondObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            msgSubCondObjects = msgSubCondGate.GetMsgSubCondObjects(false);
            View.MsgSubCondObjects = msgSubCondObjects;
        }

        protected override void AddItem()
        {
            MsgSubCond newMsgSubCond = new MsgSubCond();
            // Nothing is written unless the dialog reports confirmation.
            if (View.ShowAddModifyMsgSubCondParametersForm(newMsgSubCond, UIResourceManager.GetString((int)Keys.AddMsgSubCondCaptionText)))
            {
                MethodInvoker add = () => msgSubCondGate.Add(newMsgSubCond);
                // The lambda captures the new object, so the gate receives what the dialog filled
                // in.
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString(8303));
            }
        }

        protected override void DeleteItem()
        {
            // Deletion asks for no confirmation here; a null selection does nothing.
            MsgSubCond msgSubCond = View.ChosenItem;
            if (msgSubCond != null)
            {
                MethodInvoker delete = () => msgSubCondGate.Delete(msgSubCond);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString(8305));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // The dialog edits a new MsgSubCond built from the chosen item, and that object is
                // what Modify receives, so a cancel leaves the grid item untouched.
                MsgSubCond msgSubCond = new MsgSubCond(View.ChosenItem);
                if (View.ShowAddModifyMsgSubCondParametersForm(msgSubCond, UIResourceManager.GetString((int)Keys.ModifyMsgSubCondCaptionText)))
                {
                    MethodInvoker modify = () => msgSubCondGate.Modify(msgSubCond);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString(8304));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                MsgSubCond msgSubCond = new MsgSubCond(View.ChosenItem);
                // Restoring goes through the same dialog, so fields can be changed first;
                // cancelling skips the restore.
                if (View.ShowAddModifyMsgSubCondParametersForm(msgSubCond, UIResourceManager.GetString((int)Keys.RestoreMsgSubCondCaptionText)))
                {
                    MethodInvoker restore = () => msgSubCondGate.Restore(msgSubCond);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString(8306));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            // A null list counts as empty.
            return msgSubCondObjects != null && msgSubCondObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.MsgSubCond;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // Unlike the other presenters, there are no choice lists to refresh. UpdateList
            // changes a copy, and the view and field take it only when a change was reported.
            List<MsgSubCond> list = new List<MsgSubCond>(msgSubCondObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.MsgSubCondObjects = list;
                msgSubCondObjects = list;
            }
        }
    }
}
