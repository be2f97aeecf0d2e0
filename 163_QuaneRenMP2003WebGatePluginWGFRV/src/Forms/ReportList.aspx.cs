/*
 * Lists the reports from SettingsProvider.GetReports as a tree on the first load. Each node links
 * straight to the parameter form for its report ID, and the log-out button returns to the login
 * page.
 */
using System;
using System.Web;
using QuaneRen.MP2003.Web.WebSupport.Common;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms
{
    public partial class ReportList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Title = string.Format(CultureStrings.TitleTemplate, CultureStrings.ReportListTitle);

            // The TreeView keeps the nodes built on the first load across postbacks, so they are
            // not rebuilt.
            if (this.Page.IsPostBack)
            {
                return;
            }

            labelResult.Text = string.Empty;
            labelResult.Visible = false;

            treeViewReports.Nodes.Clear();

            string resultMessage;
            var reports = SettingsProvider.Instance.GetReports(out resultMessage);
            
            // When a message is returned, no nodes are added, even if part of the list was parsed.
            if (!string.IsNullOrEmpty(resultMessage))
            {
                labelResult.Text = resultMessage;
                labelResult.Visible = true;
            }
            else
            {
                foreach (var report in reports)
                {
                    string description = report.Value;
                    if (string.IsNullOrEmpty(description))
                    {
                        description = "<noname report>";
                    }

                    // TreeNode text is rendered as markup, so the description is encoded; the node
                    // value is the report GUID.
                    System.Web.UI.WebControls.TreeNode node = new System.Web.UI.WebControls.TreeNode(HttpUtility.HtmlEncode(description), report.Key.ToString());

                    node.NavigateUrl = SettingsProvider.Instance.GetTreeNodeNavigateUrl(report.Key);
                   
                    treeViewReports.Nodes.Add(node);
                }
            }
        }

        protected void ButtonLogOut_Click(object sender, EventArgs e)
        {
            Response.Redirect(SettingsProvider.Instance.AuthorizationFormPath, false);
        }
    }
}
