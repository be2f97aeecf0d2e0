/*
 * Code-behind of the login page. The button handler checks that both fields are filled and asks
 * SettingsProvider to verify them against the report server. It then shows a server message or a
 * wrong-credentials text, or redirects to the report list.
 */
using System;
using QuaneRen.MP2003.Web.WebSupport.Common;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms
{
    public partial class AuthorizationForm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Title = string.Format(CultureStrings.TitleTemplate, CultureStrings.DefaultPageTitle);

            if (IsPostBack)
            {
                return;
            }

            textBoxUserName.Focus();
        }

        protected void LoginButton_Click(object sender, EventArgs e)
        {
            // Messages from a previous attempt are hidden first, so only this attempt's result
            // shows.
            labelFailureText.Text = string.Empty;
            labelLoginReq.Visible = false;
            labelPasswordReq.Visible = false;

            bool loginIsNull = string.IsNullOrEmpty(textBoxUserName.Text);
            bool passwordIsNull = string.IsNullOrEmpty(textBoxPassword.Text);

            labelLoginReq.Visible = loginIsNull;
            labelPasswordReq.Visible = passwordIsNull;

            // With either field empty, no server call is made and the required labels are the only
            // feedback.
            if (loginIsNull || passwordIsNull)
            {
                return;
            }

            string resultMessage;
            bool check = SettingsProvider.Instance.CheckAuthorization(textBoxUserName.Text,
                                                            textBoxPassword.Text, out resultMessage);

            // A non-empty message comes from a failed call or a non-OK status, and it is shown
            // even when check came back true.
            if (!string.IsNullOrEmpty(resultMessage))
            {
                literalServerError.Text = resultMessage;
                return; 
            }

            if (!check)
            {
                labelFailureText.Text = CultureStrings.LoginOrPasswordIsWrong;
                return;
            }

            Response.Redirect(SettingsProvider.Instance.ReportListFormPath, false);
        }
    }
}
