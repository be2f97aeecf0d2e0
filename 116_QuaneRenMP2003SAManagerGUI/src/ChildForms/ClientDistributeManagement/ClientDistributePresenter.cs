/*
 * Lets the user pick a report file, show it, and act on the clients it lists: mail each of them,
 * set their group, or block them. Reports are found as .fr3 files in a folder under the startup
 * path. Before one is shown, a connection string built from file settings is written to the
 * registry under a fixed connection name, and the new report object uses that name. GetClients
 * reads client rows from the shown report's "MasterData" band, so every bulk action works on
 * whatever report the view currently holds.
 */
using System.Data;
using System.IO;
using FastReport;
using Microsoft.Win32;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Presenters;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows.Forms;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.ClientDistributeManagement
{
  public sealed class ClientDistributePresenter : BasePresenter<IClientDistributeView>
  {
    /// <summary>
    /// Resolves to StartupPath, then Reports, SAManager and Distribute, joined with the platform
    /// separator.
    /// </summary>
    private readonly string FastReportsPath =
       Application.StartupPath + Path.DirectorySeparatorChar + "Reports" + Path.DirectorySeparatorChar +
       "SAManager" + Path.DirectorySeparatorChar + "Distribute";
    private const string FastReportsExt = "fr3";
    private const string FastReportsConnectionName = "QuaneRenSAManager";
    private const string FastReportsRegistryKey = @"SOFTWARE\Fast Reports\Connections";

    /// <summary>
    /// Placeholder in subject and body that SendEMail replaces with each client's name.
    /// </summary>
    private const string ClientTag = "{Client}";

    private class ClntInfo
    {
      #region Properties

      public int Id
      {
        get { return id; }
        set { id = value; }
      }

      public string Name
      {
        get { return name; }
        set { name = value; }
      }

      public string Email
      {
        get { return email; }
        set { email = value; }
      }

      public string Phone
      {
        get { return phone; }
        set { phone = value; }
      }

      #endregion

      private int id;
      private string name;
      private string email;
      private string phone;
    }

    /// <summary>
    /// Set by View_SendEMail before the mail run and read by SendEMail for every client.
    /// </summary>
    private string emailTheme;
    private string emailText;
    /// <summary>
    /// Cleared and filled by SendEMail, then read by SendEmailReport, which runs after the send.
    /// </summary>
    private readonly List<SendingErrorInfo> emailErrors;
    private int emailSendedCount;

    private readonly ClientGate clientGate;

    public ClientDistributePresenter(IClientDistributeView view)
      : base(view)
    {
      emailErrors = new List<SendingErrorInfo>();
      clientGate = new ClientGate();
    }

    protected override void OnStart()
    {
      string caption = UIResourceManager.GetString(UIResIds.Query_LoadData);
      PerformDbOperationAnisochronously(LoadData, caption);
    }

    protected override void OnSubscribeEvents()
    {
      View.ShowReport += View_ShowReport;
      View.SendEMail += View_SendEMail;
      View.SendPhone += View_SendPhone;
      View.SetClntGroup += View_SetClntGroup;
      View.BlockClients += View_BlockClients;
    }

    protected override void OnUnsubscribeEvents()
    {
      View.ShowReport -= View_ShowReport;
      View.SendEMail -= View_SendEMail;
      View.SendPhone -= View_SendPhone;
      View.SetClntGroup -= View_SetClntGroup;
      View.BlockClients -= View_BlockClients;
    }

    private void LoadData()
    {
      View.Reports = ExtReportNames;
    }

    private FastReportInfo[] ExtReportNames
    {
      get
      {
        var reports = new List<FastReportInfo>();

        // A missing folder gives an empty array, not an error.
        if (Directory.Exists(FastReportsPath))
        {
          var reportsFolder = new DirectoryInfo(FastReportsPath);
          var reportsFiles = reportsFolder.GetFiles("*." + FastReportsExt);
          foreach (var file in reportsFiles)
            reports.Add(new FastReportInfo(file.FullName, file.Name.Substring(0, file.Name.Length - (FastReportsExt.Length + 1))));
        }

        return reports.ToArray();
      }
    }

    private string FastReportConnectionString
    {
      get
      {
        // The setting is matched to DBType ignoring case; text that matches no member makes
        // Enum.Parse throw.
        DBType dbType = (DBType)Enum.Parse(typeof(DBType), FileSettings.GetString(DBConst.dbType), true);
        switch (dbType)
        {
          case DBType.ADO1C:
            return string.Format("Provider=SQLOLEDB.1;Password={0};Persist Security Info=True;User ID={1};Initial Catalog={2};Data Source={3}",
                                FileSettings.GetString(DBConst.psw), FileSettings.GetString(DBConst.login), FileSettings.GetString(DBConst.dbName), FileSettings.GetString(DBConst.srvLocation));
          case DBType.FireBird:
            bool c_charCharset = true;
            return string.Format("Provider=LCPI.IBProvider.3.Free;Password={0};Persist Security Info=True;User ID={1};Data Source=CashDesk;Location={2}:{3};ctype=\"\";auto_commit=True{4};dbclient_library=\"\"",
                                FileSettings.GetString(DBConst.psw), FileSettings.GetString(DBConst.login), FileSettings.GetString(DBConst.srvLocation), FileSettings.GetString(DBConst.dbName),
                                c_charCharset ? ";ctype=UNICODE_FSS" : "");
          // The report engine here runs its queries through Npgsql: host and port from srvLocation ("host:port").
          case DBType.PostgreSQL:
            // Example: "dbhost:6000" gives Host=dbhost and Port=6000; "dbhost" has no colon, so
            // the port falls back to 5432.
            string[] location = FileSettings.GetString(DBConst.srvLocation).Split(':');
            return string.Format("Host={0};Port={1};Database={2};Username={3};Password={4}", location[0],
                                location.Length > 1 ? location[1] : "5432", FileSettings.GetString(DBConst.dbName), FileSettings.GetString(DBConst.login), FileSettings.GetString(DBConst.psw));
          default:
            // Any other type gives null, which RegistryKey.SetValue rejects with an exception when
            // SetFastReportDefaultConnection stores it.
            return null;
        }
      }
    }

    private void SetFastReportDefaultConnection()
    {
      // Opens the key writable under HKLM, or creates it when absent; both need write rights on
      // the local machine hive.
      RegistryKey regKey = Registry.LocalMachine.OpenSubKey(FastReportsRegistryKey, true);

      if (regKey == null)
        regKey = Registry.LocalMachine.CreateSubKey(FastReportsRegistryKey);

      regKey.SetValue(FastReportsConnectionName, FastReportConnectionString);
    }

    private void ShowExtReport(FastReportInfo extReport)
    {
      // The registry entry is written first, so the named connection the new report uses holds the
      // current settings.
      SetFastReportDefaultConnection();

      TfrxReportClass report = new TfrxReportClass();
      ((IfrxReportOptions)report.ReportOptions).ConnectionName = FastReportsConnectionName;
      View.Report = report;
    }

    private void View_ShowReport(object sender, EventArgs e)
    {
      FastReportInfo currentReportInfo = View.CurrentReportInfo;
      if (currentReportInfo != null)
        ShowExtReport(currentReportInfo);
    }

    private void View_SendPhone(object sender, EventArgs e)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Collects the ids of every client row in the shown report, with no email or phone filter, and
    /// sets them all to e.GroupId in one gate call; with no report shown the id list is empty.
    /// </summary>
    private void View_SetClntGroup(object sender, SetClntGroupEventArgs e)
    {
      MethodInvoker operation = delegate
      {
        List<int> ids = new List<int>();

        var infos = GetClients(false, false);
        foreach (var info in infos)
        {
          ids.Add(info.Id);
        }

        clientGate.SetClientsGroup(ids, e.GroupId);
      };

      string caption = UIResourceManager.GetString(UIResIds.Query_ClientChange);
      PerformDbOperationAnisochronously(operation, caption);
    }

    /// <summary>
    /// Gathers ids the same way as group setting and passes e.Block to the gate for all of them at
    /// once.
    /// </summary>
    private void View_BlockClients(object sender, BlockClientsEventArgs e)
    {
      MethodInvoker operation = delegate
      {
        var ids = new List<int>();

        var infos = GetClients(false, false);
        foreach (var info in infos)
        {
          ids.Add(info.Id);
        }

        clientGate.BlockClients(ids, e.Block);
      };

      string caption = UIResourceManager.GetString(UIResIds.Query_ClientChange);
      PerformDbOperationAnisochronously(operation, caption);
    }

    private void View_SendEMail(object sender, SendEMailEventArgs e)
    {
      string caption = UIResourceManager.GetString(UIResIds.Query_SendEMail);
      // Subject and body go into fields because SendEMail takes no arguments; SendEmailReport runs
      // after it to show the counts and errors.
      emailTheme = e.Theme;
      emailText = e.Text;
      PerformDbOperationAnisochronously(SendEMail, SendEmailReport, caption);
    }

    private void SendEmailReport()
    {
      View.ShowEMailReport(emailSendedCount, emailErrors);
    }

    private void SendEMail()
    {
      string server = FileSettings.GetString("DistributeServer", string.Empty);
      string from = FileSettings.GetString("DistributeEmail", string.Empty);
      string senderName = FileSettings.GetString("DistributeSenderName", string.Empty);
      // Only clients whose email is non-empty are taken.
      var infos = GetClients(true, false);

      var emailSender = new SmtpClient(server);

      // Reset on every run, so the report shows only this run's results.
      emailSendedCount = 0;
      emailErrors.Clear();

      foreach (ClntInfo info in infos)
      {
        // Each client is handled in its own try, so a bad address or a server refusal is logged
        // and recorded while the rest are still sent.
        try
        {
          string to = info.Email;
          string theme = emailTheme;
          string text = emailText;

          // Example: the body "Dear {Client}," for a client named "Smith" becomes "Dear Smith,",
          // and every occurrence is replaced.
          text = text.Replace(ClientTag, info.Name);
          theme = theme.Replace(ClientTag, info.Name);

          var message = new MailMessage(from, to, theme, text);
          // Replaces the sender so that the display name from settings goes with the address.
          message.From = new MailAddress(from, senderName);

          // Сообщаем, что будем авторизироваться на почтовом сервере средствами системы авторизации Windows.
          // Mono has no Windows logon to offer (its setter throws NotImplementedException): there the letter goes without it.
          try { emailSender.UseDefaultCredentials = true; } catch (NotImplementedException) { }

          emailSender.Send(message);

          emailSendedCount++;
        }
        catch (Exception ex)
        {
          Log.Write(ex);
          emailErrors.Add(new SendingErrorInfo(ex.Message, info.Name, info.Id, info.Email));
        }
      }
    }

    private ClntInfo[] GetClients(bool needEmail, bool needPhone)
    {
      List<ClntInfo> clients = new List<ClntInfo>();

      // With no report shown, the result is an empty array.
      TfrxReportClass report = View.Report;
      if (report != null)
      {
        var docs = report as IfrxComponent;
        // Client rows are expected in a band named "MasterData"; any other kind of object, or no
        // band, yields an empty list.
        IfrxComponent obj = docs.FindObject("MasterData");
        if (obj is IfrxDataBand)
        {
          IfrxDataSet dataSet = ((IfrxDataBand)obj).DataSet;
          if (dataSet != null)
          {
            // Walks the data set from its first record, moving the shown report's cursor; each
            // pass calls GoNext, so CurrentRecordNo advances towards RecordsCount.
            dataSet.GoFirst();
            while (dataSet.CurrentRecordNo < dataSet.RecordsCount)
            {
              ClntInfo info = new ClntInfo();
              info.Name = dataSet.ValueOfField("CLNTNAME") as string;
              // The unboxing cast needs CLNTID to come back as a boxed int; the text fields use
              // as, so values of another type become null.
              info.Id = (int)dataSet.ValueOfField("CLNTID");
              info.Phone = dataSet.ValueOfField("PRIMARYPHONE") as string;
              info.Email = dataSet.ValueOfField("PRIMARYEMAIL") as string;

              // A row is dropped only when a required contact is null or empty; with both flags
              // false, every row is kept.
              if ((!needEmail || !string.IsNullOrEmpty(info.Email)) &&
                  (!needPhone || !string.IsNullOrEmpty(info.Phone)))
                clients.Add(info);

              dataSet.GoNext();
            }
          }
        }
      }

      return clients.ToArray();
    }
  }
}
