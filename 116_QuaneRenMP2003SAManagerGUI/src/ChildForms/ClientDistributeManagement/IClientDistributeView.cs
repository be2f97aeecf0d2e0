/*
 * Defines the contract between a client distribution screen and its caller. The caller can only
 * write the report list, and can read the chosen report and a FastReport object. Five events carry
 * user actions back.
 */
using System;
using System.Collections.Generic;
using FastReport;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
    public interface IClientDistributeView : IBaseView
    {
        FastReportInfo[] Reports { set; }
        FastReportInfo CurrentReportInfo { get; }
        FastReport.TfrxReportClass Report { get; set; }
        /// <summary>
        /// Takes the number of e-mails sent and the list of send errors to display.
        /// </summary>
        void ShowEMailReport(int emailSendedCount, List<SendingErrorInfo> emailErrors);

        event EventHandler ShowReport;
        event EventHandler<SendEMailEventArgs> SendEMail;
        event EventHandler<SetClntGroupEventArgs> SetClntGroup;
        event EventHandler SendPhone;
        event EventHandler<BlockClientsEventArgs> BlockClients;

    }
}
