/*
 * Keeps the message subscriptions loaded through MsgSubGate, together with the two choice lists
 * the edit dialog needs: the message clients and the non-deleted message sets. Each load refreshes
 * those choices first, then replaces the subscription list and pushes it to the view. Add, modify
 * and restore open the dialog and, only when it is confirmed, run the gate call through
 * PerformDbOperationAnisochronously with UpdateViewState as the follow-up. Delete has no dialog.
 * After data changes, the message sets are reloaded only when their table changed, and the
 * subscriptions are updated on a copy.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Presenters
{
    /// <summary>
    /// Presenter for the subscriptions of the till's message service (MsgSubGate): which client
    /// gives which message set in which output subsystem.
    /// </summary>
    public sealed class MsgSubPresenter : ShowTemplatePresenter<IMsgSubView>
    {
        private readonly MsgSubGate msgSubGate;
        private List<MsgSub> msgSubObjects;
        private List<MsgSubCond> msgSubConds;
        /// <summary>
        /// String-to-string map from the static GetMessageClients; it is handed to the dialog
        /// unchanged and reloaded only by a full load.
        /// </summary>
        private Dictionary<string, string> clients;

        public MsgSubPresenter(IMsgSubView view) : base(view)
        {
            msgSubGate = new MsgSubGate();
            msgSubObjects = new List<MsgSub>();
            msgSubConds = new List<MsgSubCond>();
            clients = new Dictionary<string, string>();
        }

        private void LoadChoices()
        {
            // A static call on MsgSubGate, unlike the instance calls used for subscriptions.
            clients = MsgSubGate.GetMessageClients();
            // A fresh MsgSubCondGate with the false flag, the same flag that loads non-deleted
            // subscriptions below.
            msgSubConds = new MsgSubCondGate().GetMsgSubCondObjects(false);
        }

        protected override void LoadDeletedRecordsAsync()
        {
            // Even the deleted-records view loads non-deleted choices for restoring.
            LoadChoices();
            msgSubObjects = msgSubGate.GetMsgSubObjects(true);
            View.MsgSubObjects = msgSubObjects;
        }

        protected override void LoadNotDeletedRecordsAsync()
        {
            LoadChoices();
            msgSubObjects = msgSubGate.GetMsgSubObjects(false);
            View.MsgSubObjects = msgSubObjects;
        }

        private bool Edit(MsgSub msgSub, string captionKey)
        {
            // Captions here are looked up by string key rather than by numeric id.
            return View.ShowAddModifyMsgSubParametersForm(msgSub, clients, msgSubConds, UIResourceManager.GetString(captionKey));
        }

        protected override void AddItem()
        {
            MsgSub newMsgSub = new MsgSub();
            // Nothing is written unless the dialog reports confirmation; the lambda captures the
            // filled-in object.
            if (Edit(newMsgSub, "AddMsgSubCaptionText"))
            {
                MethodInvoker add = () => msgSubGate.Add(newMsgSub);
                PerformDbOperationAnisochronously(add, UpdateViewState, UIResourceManager.GetString(8303));
            }
        }

        protected override void DeleteItem()
        {
            // Deletion asks for no confirmation here; a null selection does nothing.
            MsgSub msgSub = View.ChosenItem;
            if (msgSub != null)
            {
                MethodInvoker delete = () => msgSubGate.Delete(msgSub);
                PerformDbOperationAnisochronously(delete, UpdateViewState, UIResourceManager.GetString(8305));
            }
        }

        protected override void ModifyItem()
        {
            if (View.ChosenItem != null)
            {
                // The dialog edits a new MsgSub built from the chosen item, and that object is
                // what Modify receives.
                MsgSub msgSub = new MsgSub(View.ChosenItem);
                if (Edit(msgSub, "ModifyMsgSubCaptionText"))
                {
                    MethodInvoker modify = () => msgSubGate.Modify(msgSub);
                    PerformDbOperationAnisochronously(modify, UpdateViewState, UIResourceManager.GetString(8304));
                }
            }
        }

        protected override void RestoreItem()
        {
            if (View.ChosenItem != null)
            {
                MsgSub msgSub = new MsgSub(View.ChosenItem);
                // Restoring goes through the same dialog, so fields can be changed first;
                // cancelling skips the restore.
                if (Edit(msgSub, "RestoreMsgSubCaptionText"))
                {
                    MethodInvoker restore = () => msgSubGate.Restore(msgSub);
                    PerformDbOperationAnisochronously(restore, UpdateViewState, UIResourceManager.GetString(8306));
                }
            }
        }

        protected override bool WhetherThereAreItems()
        {
            return msgSubObjects != null && msgSubObjects.Count != 0;
        }

        protected override PermissionObject GetPrmissionObject()
        {
            return PermissionObject.MsgSub;
        }

        protected override void OnApplyLatestDataModifications()
        {
            // Only the message sets are refreshed here. Clients stay as loaded until the next full
            // load, so a client added meanwhile is not offered yet.
            if (ModificationManager.IsTableModified("MSGSUBCOND"))
                msgSubConds = new MsgSubCondGate().GetMsgSubCondObjects(false);
            // UpdateList changes a copy; the view and field switch to it only when a change was
            // reported, keeping both on the same list.
            List<MsgSub> list = new List<MsgSub>(msgSubObjects);
            if (ModificationManager.UpdateList(list))
            {
                View.MsgSubObjects = list;
                msgSubObjects = list;
            }
        }
    }
}
