/*
 * Edits a subscription in a modal dialog. The constructor fills the client, subsystem and message
 * set boxes, and AddModifyMsgSubParameters loads the MsgSub into them and writes them back on OK.
 * The client box takes either a pick or typed text. ClientId turns either into a Guid, and that id
 * is then looked up in clients to fill ClientName.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;
using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms.MessageSubsystemManagement.Views
{
    /// <summary>
    /// Subscription dialog: name, the message service's client (one found in the program's folder,
    /// or its ClientId typed), the output subsystem and the message set.
    /// </summary>
    public sealed class AddModifyMsgSubParametersForm : AddModifyTemplateForm
    {
        /// <summary>
        /// Maps a ClientId string to the client's name; it builds the dropdown texts and names the
        /// client on OK.
        /// </summary>
        private readonly Dictionary<string, string> clients;

        private TextBox tbName;
        private ComboBox cbClient;
        private ComboBox cbSubsystem;
        private ComboBox cbCond;

        public AddModifyMsgSubParametersForm(Form owner, string captionText, Dictionary<string, string> clients, List<MsgSubCond> msgSubConds)
            : base(owner)
        {
            this.clients = clients;
            InitializeComponent();
            Text = captionText;
            foreach (KeyValuePair<string, string> client in clients)
                cbClient.Items.Add(ClientText(client.Key, client.Value));
            cbSubsystem.Items.AddRange(MsgSubGate.Subsystems);
            foreach (MsgSubCond msgSubCond in msgSubConds)
                cbCond.Items.Add(msgSubCond);
        }

        /// <summary>
        /// Builds "name {id}", the form that ClientId takes apart at the last opening brace.
        /// </summary>
        private static string ClientText(string clientId, string clientName)
        {
            return clientName + " {" + clientId + "}";
        }

        public DialogResult AddModifyMsgSubParameters(MsgSub msgSub)
        {
            tbName.Text = msgSub.Name;
            string clientName;
            // A MsgSub without a ClientId leaves the client box empty; an id absent from clients
            // is shown bare, which ClientId still parses.
            if (msgSub.ClientId != null)
                cbClient.Text = clients.TryGetValue(msgSub.ClientId, out clientName) ? ClientText(msgSub.ClientId, clientName) : msgSub.ClientId;
            // Each is selected only if found among that box's items; otherwise nothing is selected
            // and DataIsValid asks for it.
            cbSubsystem.SelectedItem = msgSub.Subsystem;
            cbCond.SelectedItem = msgSub.Cond;

            DialogResult dialogResult = ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                msgSub.Name = tbName.Text.Trim();
                // DataIsValid has already required a parsable id, so this is the Guid's default
                // text, lowercase hex with hyphens. The lookup below finds a name only for a key
                // written that way and stores null otherwise.
                msgSub.ClientId = ClientId().ToString();
                msgSub.ClientName = clients.TryGetValue(msgSub.ClientId, out clientName) ? clientName : null;
                msgSub.Subsystem = (string)cbSubsystem.SelectedItem;
                msgSub.Cond = (MsgSubCond)cbCond.SelectedItem;
            }
            return dialogResult;
        }

        /// <summary>The ClientId chosen (in braces after the client's name) or typed; Guid.Empty if none.</summary>
        private Guid ClientId()
        {
            string text = cbClient.Text.Trim();
            // Example: "Till {x}" has length 8 and its last brace at 5, so Substring(6, 8 - 5 - 2
            // = 1) gives "x", dropping both braces. Text without a closing brace is parsed as
            // typed.
            int brace = text.LastIndexOf('{');
            if (brace >= 0 && text.EndsWith("}"))
                text = text.Substring(brace + 1, text.Length - brace - 2);
            try
            {
                return new Guid(text);
            }
            catch (FormatException)
            {
                // Text the Guid constructor rejects becomes Guid.Empty, which DataIsValid reports
                // as a missing client.
                return Guid.Empty;
            }
        }

        protected override bool DataIsValid()
        {
            if (tbName.Text.Trim().Length == 0)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString("EnterMsgSubNameMessage"));
                return false;
            }
            if (ClientId() == Guid.Empty)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString("EnterMsgSubClientMessage"));
                return false;
            }
            if (cbSubsystem.SelectedItem == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString("EnterMsgSubSubsystemMessage"));
                return false;
            }
            if (cbCond.SelectedItem == null)
            {
                SAMessage.ShowInformation(this, UIResourceManager.GetString("EnterMsgSubCondMessage"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// DropDownList limits subsystem and message set to listed items, while the client box
        /// stays editable for a typed id.
        /// </summary>
        private void InitializeComponent()
        {
            tbName = new TextBox();
            cbClient = new ComboBox();
            cbSubsystem = new ComboBox();
            cbCond = new ComboBox();
            panel2.SuspendLayout();
            SuspendLayout();
            tbName.MaxLength = 255;
            cbSubsystem.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCond.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow("Наименование:", tbName, "tbName", 20);
            AddRow("Клиент:", cbClient, "cbClient", 48);
            AddRow("Подсистема:", cbSubsystem, "cbSubsystem", 76);
            AddRow("Набор сообщений:", cbCond, "cbCond", 104);
            ClientSize = new Size(420, 190);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void AddRow(string caption, Control control, string name, int y)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, y + 3);
            label.Size = new Size(100, 16);
            control.Name = name;
            control.Location = new Point(116, y);
            control.Size = new Size(286, 20);
            panel2.Controls.Add(label);
            panel2.Controls.Add(control);
        }
    }
}
