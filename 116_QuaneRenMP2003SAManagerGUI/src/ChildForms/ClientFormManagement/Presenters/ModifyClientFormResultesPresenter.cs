/*
 * Edits one client's answers to the questionnaires in force today. OnStart asynchronously loads
 * the questionnaires with their results and hands that list to the view. On SaveData the same list
 * is written back for the client, then the view closes. The save reads clientForms, so it depends
 * on OnStart's load having finished.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientFormManagement.Presenters
{
    /// <summary>
    /// Анкеты клиента, действующие сегодня, с его ответами; сохранение ответов (ClientFormGate).
    /// </summary>
    public class ModifyClientFormResultesPresenter : BasePresenter<IModifyClientFormResultesView>
    {
        private readonly ClientFormGate gate = new ClientFormGate();
        private readonly int clntId;
        /// <summary>
        /// This one list is shared between load and save, so answers must be changed on these
        /// objects to be saved.
        /// </summary>
        private List<ClientForm> clientForms;

        public ModifyClientFormResultesPresenter(IModifyClientFormResultesView view, int clntId)
            : base(view)
        {
            this.clntId = clntId;
            View.SaveData += new EventHandler(View_SaveData);
        }

        protected override void OnStart()
        {
            PerformDbOperationAnisochronously(delegate
            {
                // DateTime.Now is read once at load time; the questionnaires in force at that
                // moment are the ones shown.
                clientForms = gate.GetClientFormObjectsWithResults(clntId, DateTime.Now);
                View.ClientForms = clientForms;
            });
        }

        private void View_SaveData(object sender, EventArgs e)
        {
            PerformDbOperationAnisochronously(delegate
            {
                gate.SaveFormResults(clientForms, clntId);
                // Close runs only after SaveFormResults has returned.
                View.Close();
            });
        }
    }
}
