/*
 * Parameter form for one report. Page_Load runs on every request, postbacks included. It reads the
 * report ID from the request and rebuilds one row of label, text box, popup button and calendar
 * extender per parameter. ShowReport then gathers the filled boxes and asks SettingsProvider for
 * the report, which goes to the content page, to the error form on a 503, or to labelResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using QuaneRen.MP2003.Web.WebSupport.Common;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport;
using QuaneRen.MP2003.WebGate.Plugin.WGFRViewerSupport.Entities;

namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewerWebClient.Forms
{
    public partial class ReportBlank : System.Web.UI.Page
    {
        /// <summary>
        /// Set again on each load; it stays Guid.Empty when no ID was passed, so no report is found
        /// and no rows are built.
        /// </summary>
        private Guid selectedReportID;

        protected void Page_Load(object sender, EventArgs e)
        {
            Title = string.Format(CultureStrings.TitleTemplate, CultureStrings.ReportBlankTitle);
            labelResult.Visible = false;
            labelResult.Text = string.Empty;
            selectedReportID = Guid.Empty;

            // Read without a HasKeys() guard: Mono's System.Web answers it false until the
            // collection is filled; the check below already covers an absent ID.
            string reportIDList = Request.Params[ReportInfoTable.ReportID];

            if (!string.IsNullOrEmpty(reportIDList))
            {
                // A value that is not a GUID makes the constructor throw FormatException, which is
                // not caught here.
                selectedReportID = new Guid(reportIDList);
            }

            
            labelCaption.Text = string.Format("{0} '{1}'", CultureStrings.ReportBlankTitle, 
                SettingsProvider.Instance.GetReportTitle(selectedReportID));

            //Заполнение параметров
            PanelParams.Controls.Clear();

            // Null when the report is not in the provider's loaded list, which leaves the panel
            // empty.
            ReportParam[] reportParams = SettingsProvider.Instance.GetReportParams(selectedReportID);

            if (reportParams == null)
            {
                return;
            }

            for (int i = 0; i < reportParams.Length; i++)
            {
                string paramDescription = reportParams[i].Description;
                if (string.IsNullOrEmpty(paramDescription))
                {
                    paramDescription = "<noname param>";
                }

                //Описание параметра
                Label labelParamDesc = new Label();
                labelParamDesc.Width = new Unit(250);
                labelParamDesc.BackColor = Color.WhiteSmoke;
                // Label text is written out unencoded, so the description is encoded here.
                labelParamDesc.Text = HttpUtility.HtmlEncode(paramDescription);

                PanelParams.Controls.Add(labelParamDesc);

                //Промежуточный
                Label labelTemp = new Label();
                labelTemp.Width = new Unit(5);

                PanelParams.Controls.Add(labelTemp);
                
                //Значнение параметра
                TextBox textBoxParamValue = new TextBox();
                // IDs come from the index and are the same on every request. This lets posted
                // values map back onto the recreated boxes and lets the extender find its target
                // and button.
                textBoxParamValue.ID = "textBox" + i.ToString();
                textBoxParamValue.Height = new Unit(24);
                textBoxParamValue.Width = new Unit(130);
                textBoxParamValue.TextMode = TextBoxMode.SingleLine;
                // The parameter ID rides on the box as a custom attribute, and ShowReport reads it
                // back to key the entered value.
                textBoxParamValue.Attributes.Add(ReportParamTable.ParamID, reportParams[i].ParamID.ToString());

                // Prefilled from the cached parameter; on postback the posted text replaces it
                // before the click handler runs.
                textBoxParamValue.Text = reportParams[i].Value;

                PanelParams.Controls.Add(textBoxParamValue);

                //Кнопка вызова диалога
                Button buttonPopup = new Button();
                buttonPopup.ID = "button" + i.ToString();
                buttonPopup.Height = new Unit(23);
                buttonPopup.Width = new Unit(23);
                buttonPopup.Text = "▼";

                PanelParams.Controls.Add(buttonPopup);

                //Контрол календаря
                AjaxControlToolkit.CalendarExtender calendar = new AjaxControlToolkit.CalendarExtender();
                
                // The extender ties a popup calendar to the box, opened by the button, and it
                // relies on the page's ScriptManager.
                calendar.TargetControlID = textBoxParamValue.ID;
                calendar.PopupButtonID = buttonPopup.ID;

                PanelParams.Controls.Add(calendar);
            }
        }

        private void ShowReport()
        {
            Dictionary<Guid, string> paramValues = new Dictionary<Guid, string>();

            // Only direct children of the panel are scanned, which is where Page_Load put the
            // boxes. Empty boxes are skipped, so their parameters are sent without a value.
            foreach (System.Web.UI.Control control in PanelParams.Controls)
            {
                TextBox textBoxParam = control as TextBox;

                if (textBoxParam != null && !string.IsNullOrEmpty(textBoxParam.Text))
                {
                    Guid paramID = new Guid(textBoxParam.Attributes[ReportParamTable.ParamID]);
                    paramValues.Add(paramID, textBoxParam.Text);
                }    
            }

            string resultMessage;
            System.Net.HttpStatusCode statusCode;
            byte[] reportContent = SettingsProvider.Instance.GetReportBody(selectedReportID, paramValues,
                out resultMessage, out statusCode);

            if (!string.IsNullOrEmpty(resultMessage))
            {
                // A 503 reply carries error text in its body, which ShowErrorForm decodes and
                // shows on its own page; other failures stay on this form.
                if (statusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    SettingsProvider.Instance.ShowErrorForm(Response, reportContent);
                }
                else
                {
                    labelResult.Visible = true;
                    labelResult.Text = resultMessage;
                }
            }
            else
            {
                // On success, the bytes are parked in the provider and the browser is redirected
                // to the content page.
                SettingsProvider.Instance.ShowReport(Response, reportContent);
            }
        }

        protected void ButtonGetReport_Click(object sender, EventArgs e)
        {
            ShowReport();
        }

        protected void ButtonBack_Click(object sender, EventArgs e)
        {
            Response.Redirect(SettingsProvider.Instance.ReportListFormPath, false);
        }
    }
}
