/*
 * Reads the images, templates, calculator data and settings a user entered into the cash profile
 * editor, checks them, and writes them through the profile's update domain. The save methods each
 * call Update on cashProfileBPvgDomain.IUpdateDomain with the current profile id, a CashBPvg key
 * and a byte array, where a null array stands for a cleared value. VerificationValuesOfUIElements
 * runs the checks in a fixed order and stops at the first failure, showing one message and
 * returning false. The Min/Max helpers supply the bounds for each numerical parameter in that
 * check. The Invoke wrappers let worker threads read the form or set its dialog result by moving
 * the call onto the UI thread.
 */
namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;

    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.SAManager.Domain;
    using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality;
    using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls;
    using QuaneRen.MP2003.SAManager.GUI.HelperFunctionality.Controls.Views;

    public partial class UpdateCashProfileForm :
        BaseView
    {
        /// <summary>
        /// Writes every image slot of the profile, then the discount setting, with one Update call
        /// per CashBPvg key. Each picture box or payment control without an image sends null for
        /// its key, so clearing an image on the form also clears it in storage. An image that is
        /// present is re-encoded in its own RawFormat, so the stored bytes keep the file format it
        /// was loaded in.
        /// </summary>
        private void SaveImageSettings()
        {
            // The same update interface is reused for every call below, and each call targets
            // currentCashProfileId.
            IUpdateCashProfileFormUpdateCashProfileBPvgDomain cashProfileBPvgDomainForUpdate =
                this.cashProfileBPvgDomain.IUpdateDomain;
            // A null Image means the user removed the payment logo or never set one, so null is
            // stored for the key.
            if (this.pbLogo.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Logo,
                                                      null);
            }
            else
            {
                // A new stream is made for each image, so bytes from one slot never mix into
                // another.
                MemoryStream logoMemoryStream = new MemoryStream();
                // RawFormat is the format the image was decoded from. Saving with it keeps, for
                // example, a PNG as PNG rather than converting it to a default format.
                this.pbLogo.Image.Save(logoMemoryStream, this.pbLogo.Image.RawFormat);
                // GetBuffer hands over the stream's underlying array without making a copy.
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Logo,
                                                      logoMemoryStream.GetBuffer());
            }

            // The extra-monitor logo follows the same null-or-bytes rule as the payment logo
            // above.
            if (this.pbAdditionalMonitorLogo.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_AdditionalMonitor_Logo,
                                                      null);
            }
            else
            {
                MemoryStream additionalMonitorLogoMemoryStream = new MemoryStream();
                this.pbAdditionalMonitorLogo.Image.Save(additionalMonitorLogoMemoryStream, this.pbAdditionalMonitorLogo.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_AdditionalMonitor_Logo,
                                                      additionalMonitorLogoMemoryStream.GetBuffer());
            }

            // The extra-monitor media slot is handled like the logos: no image means null is
            // stored.
            if (this.pbAdditionalMonitorMedia.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_AdditionalMonitor_Media,
                                                      null);
            }
            else
            {
                MemoryStream additionalMonitorMediaMemoryStream = new MemoryStream();
                this.pbAdditionalMonitorMedia.Image.Save(additionalMonitorMediaMemoryStream, this.pbAdditionalMonitorMedia.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_AdditionalMonitor_Media,
                                                      additionalMonitorMediaMemoryStream.GetBuffer());
            }

            // The slots from here to Ext3 belong to the payment-type controls (cash, card, bonus,
            // credit, non-fiscal, processing and three extra types), each mapped to its own
            // CashBPvg key.
            if (this.ctrlCash.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Cash,
                                                      null);
            }
            else
            {
                MemoryStream cashMemoryStream = new MemoryStream();
                this.ctrlCash.Image.Save(cashMemoryStream, this.ctrlCash.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Cash,
                                                      cashMemoryStream.GetBuffer());
            }

            if (this.ctrlCard.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Card,
                                                      null);
            }
            else
            {
                MemoryStream cardMemoryStream = new MemoryStream();
                this.ctrlCard.Image.Save(cardMemoryStream, this.ctrlCard.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Card,
                                                      cardMemoryStream.GetBuffer());
            }

            if (this.ctrlBonus.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Bonus,
                                                      null);
            }
            else
            {
                MemoryStream bonusMemoryStream = new MemoryStream();
                this.ctrlBonus.Image.Save(bonusMemoryStream, this.ctrlBonus.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Bonus,
                                                      bonusMemoryStream.GetBuffer());
            }

            if (this.ctrlCredit.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Credit,
                                                      null);
            }
            else
            {
                MemoryStream creditMemoryStream = new MemoryStream();
                this.ctrlCredit.Image.Save(creditMemoryStream, this.ctrlCredit.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Credit,
                                                      creditMemoryStream.GetBuffer());
            }

            if (this.ctrlNoFiscal.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_NoFiscal,
                                                      null);
            }
            else
            {
                MemoryStream noFiscalMemoryStream = new MemoryStream();
                this.ctrlNoFiscal.Image.Save(noFiscalMemoryStream, this.ctrlNoFiscal.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_NoFiscal,
                                                      noFiscalMemoryStream.GetBuffer());
            }

            if (this.ctrlProcessing.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Processing,
                                                      null);
            }
            else
            {
                MemoryStream processingMemoryStream = new MemoryStream();
                this.ctrlProcessing.Image.Save(processingMemoryStream, this.ctrlProcessing.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Processing,
                                                      processingMemoryStream.GetBuffer());
            }

            // The Ext1 to Ext3 controls map one-to-one to BPvg_Payment_Ext1 to Ext3.
            if (this.ctrlExt1.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Ext1,
                                                      null);
            }
            else
            {
                MemoryStream ext1MemoryStream = new MemoryStream();
                this.ctrlExt1.Image.Save(ext1MemoryStream, this.ctrlExt1.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Ext1,
                                                      ext1MemoryStream.GetBuffer());
            }

            if (this.ctrlExt2.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Ext2,
                                                      null);
            }
            else
            {
                MemoryStream ext2MemoryStream = new MemoryStream();
                this.ctrlExt2.Image.Save(ext2MemoryStream, this.ctrlExt2.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Ext2,
                                                      ext2MemoryStream.GetBuffer());
            }

            if (this.ctrlExt3.Image == null)
            {
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Ext3,
                                                      null);
            }
            else
            {
                MemoryStream ext3MemoryStream = new MemoryStream();
                this.ctrlExt3.Image.Save(ext3MemoryStream, this.ctrlExt3.Image.RawFormat);
                cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                      CashBPvg.BPvg_Payment_Ext3,
                                                      ext3MemoryStream.GetBuffer());
            }

            // The discount configuration is kept as raw bytes in the button's Tag. A null Tag
            // casts to null and stores null, while a Tag of any other type would throw
            // InvalidCastException here.
            cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                  CashBPvg.BPvg_Discount_Setting,
                                                  (byte[])this.btnConfigDiscount.Tag);
        }

        /// <summary>
        /// Stores the calculator settings object as one serialized blob under
        /// BPvg_Calculator_Setting.
        /// </summary>
        private void SaveCalculatorSetting()
        {
            // When no calculator data has been loaded or edited, nothing is written. Unlike the
            // image slots, the stored value is then left as it was rather than set to null.
            if (this.cashCalculatorData == null)
            {
                return;
            }

            // BinaryFormatter writes the whole object graph of cashCalculatorData, so every type
            // it reaches must be marked serializable or Serialize throws.
            BinaryFormatter serializaer = new BinaryFormatter();
            MemoryStream memStream = new MemoryStream();
            serializaer.Serialize(memStream, this.cashCalculatorData);

            IUpdateCashProfileFormUpdateCashProfileBPvgDomain cashProfileBPvgDomainForUpdate =
                this.cashProfileBPvgDomain.IUpdateDomain;
            // The serialized stream's buffer is passed directly as the stored value.
            cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                  CashBPvg.BPvg_Calculator_Setting,
                                                  memStream.GetBuffer());
        }

        /// <summary>
        /// Saves one template, taking its key and bytes from the panel and whether to keep it from
        /// the check box.
        /// </summary>
        private void SaveTemplate(CheckBox checkBox, Panel panel)
        {
            // The panel's Tag must hold a TemplateData. The key it carries decides which CashBPvg
            // slot is written, so one method serves every template panel.
            TemplateData template = (TemplateData)panel.Tag;

            byte[] value = null;
            // An unchecked box writes null for the key, which turns the template off for the
            // profile. Its bytes stay in the panel Tag, so checking the box again and saving
            // restores them.
            if (checkBox.Checked)
            {
                value = template.TemplateBytes;
            }

            IUpdateCashProfileFormUpdateCashProfileBPvgDomain cashProfileBPvgDomainForUpdate =
                this.cashProfileBPvgDomain.IUpdateDomain;
            // The update is sent in both cases, so every call overwrites whatever was stored
            // before for template.Key.
            cashProfileBPvgDomainForUpdate.Update(this.currentCashProfileId,
                                                  template.Key,
                                                  value);
        }

        /// <summary>
        /// Checks the form in this order: profile name, name uniqueness, admin password, digital
        /// assistant fields, payment sort keys, numerical parameters, and video surveillance
        /// properties. The first failing check shows one information message and returns false, so
        /// later checks are not run. Returns true only when every check passes.
        /// </summary>
        private bool VerificationValuesOfUIElements()
        {
            string message;

            // The name is read through the Invoke wrapper, so this line also works when the check
            // runs off the UI thread.
            string cashProfileName = this.GetCashProfileName();
            // Spaces only count as empty: "   " trims to length 0 and is rejected.
            cashProfileName = cashProfileName.Trim();
            if (cashProfileName.Length == 0)
            {
                message = UIResourceManager.GetString(3003);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            // Looks up a stored profile by the trimmed name, which decides whether the name
            // clashes with another profile.
            CashProfileInfo cashProfileInfo = this.cashProfileDomain.GetCashProfileInfo(cashProfileName);
            // A match on the profile being edited is allowed, so saving without renaming passes. A
            // match on any other id is rejected.
            if (cashProfileInfo.RecordWasFound == true &&
                cashProfileInfo.CashProfileId != this.currentCashProfileId)
            {
                // Delflag separates a clash with a live profile from one with a deleted profile,
                // and each gets its own message. Both cases block the save.
                if (cashProfileInfo.Delflag == false)
                {
                    //profile with such name exists
                    message = UIResourceManager.GetString(3004);
                    SAMessage.ShowInformation(this, message);
                    return false;
                }
                else
                {
                    //profile with such name deleted
                    message = UIResourceManager.GetString(3005);
                    SAMessage.ShowInformation(this, message);
                    return false;
                }
            }

            // The admin password is required after trimming, so a password of spaces only fails
            // here.
            string adminPassword = this.adminPasswordTextBox.Text.Trim();
            if (adminPassword.Length == 0)
            {
                message = UIResourceManager.GetString(3006);
                SAMessage.ShowInformation(this, message);
                return false;
            }

            //verify digital assistant settings
            if (this.cbA1IsEnable.Checked)
            {
                // These field checks run only when the assistant is enabled. A disabled assistant
                // may keep empty fields.
                if (this.tbA1Url.Text.Trim().Length == 0)
                {
                    message = "Цифровой помощник. Адрес подключения к сервису не может быть пустым!";
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                if (this.tbA1Login.Text.Trim().Length == 0)
                {
                    message = "Цифровой помощник. Имя пользователя для подключения к сервису не может быть пустым!";
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                if (this.tbA1Password.Text.Trim().Length == 0)
                {
                    message = "Цифровой помощник. Пароль для подключения к сервису не может быть пустым!";
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                // Each of the two message texts must also be non-empty once trimmed.
                if (this.tbA1MessageExpDate.Text.Trim().Length == 0)
                {
                    message = "Цифровой помощник. Текст сообщения при истекшем сроке не может быть пустым!";
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                if (this.tbA1MessageConnection.Text.Trim().Length == 0)
                {
                    message = "Цифровой помощник. Текст сообщения при остуствии связи не может быть пустым!";
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                if (this.tbA1LicenceUrl.Text.Trim().Length == 0)
                {
                    message = "Цифровой помощник. Адрес подключения к сервису лицезий не может быть пустым!";
                    SAMessage.ShowInformation(this, message);
                    return false;
                }

                // The interval is checked only when connection checking is turned on. It must be
                // non-empty, parse as an int, and lie in 1..3600.
                if (this.cbA1IsCheckConnect.Checked)
                {
                    string intervalCheckConnectText = this.tbA1IntervalCheckConnect.Text.Trim();
                    if (intervalCheckConnectText.Length == 0)
                    {
                        message = "Цифровой помощник. Интервал доступности сервиса не может быть пустым!";
                        SAMessage.ShowInformation(this, message);
                        return false;
                    }

                    int intervalCheckConnect;
                    // TryParse rejects text such as "10s" and values beyond the int range, both of
                    // which get the "must be a number" message.
                    if (int.TryParse(intervalCheckConnectText, out intervalCheckConnect) == false)
                    {
                        message = "Цифровой помощник. Интервал доступности сервиса должен быть числом!";
                        SAMessage.ShowInformation(this, message);
                        return false;
                    }

                    // Zero and negative numbers parse but are rejected, so an input of 0 fails
                    // here.
                    if (intervalCheckConnect <= 0)
                    {
                        message = "Цифровой помощник. Интервал доступности сервиса не может быть меньше либо равно 0!";
                        SAMessage.ShowInformation(this, message);
                        return false;
                    }

                    // The largest value accepted is 3600. For example, 3600 passes and 3601 fails.
                    if (intervalCheckConnect > 3600)
                    {
                        message = "Цифровой помощник. Интервал доступности сервиса не может быть больше 3600 сек!";
                        SAMessage.ShowInformation(this, message);
                        return false;
                    }
                }
            }

            // Collects the sort indexes seen so far on the payment tab, so that duplicates can be
            // detected.
            List<int> sortKeys = new List<int>();
            // Only PaymetTypeParamsControl children of tabPage5 take part. Other controls on the
            // tab are skipped by the as-cast.
            foreach (Control control in tabPage5.Controls)
            {
                PaymetTypeParamsControl paymetTypeParams = control as PaymetTypeParamsControl;
                if (paymetTypeParams != null)
                {
                    // A null or negative sort key means no index is set. Such controls are not
                    // range-checked and never count as duplicates.
                    if (paymetTypeParams.SortKey != null && paymetTypeParams.SortKey >= 0)
                    {
                        // Accepted indexes are 0..10. A key of 11 stops the check and names the
                        // payment in the message.
                        if (paymetTypeParams.SortKey > 10)
                        {
                            message = "Индекс сортировки для оплаты ["+ paymetTypeParams.PaymentName + "] не может быть больше 10!";
                            SAMessage.ShowInformation(this, message);
                            return false;

                        }

                        // The first control with a given index is accepted, and a later one with
                        // the same index fails. For example, two controls both set to 3 fail on
                        // the second.
                        if (sortKeys.Contains((int)paymetTypeParams.SortKey))
                        {
                            message = "Индекс сортировки для оплаты [" + paymetTypeParams.PaymentName + "] не может повторяться!";
                            SAMessage.ShowInformation(this, message);
                            return false;
                        }

                        // The cast is needed because SortKey is compared to null above, while the
                        // list holds plain ints.
                        sortKeys.Add((int)paymetTypeParams.SortKey);
                    }
                }
            }

            //verify numerical parameters
            foreach (TreeNode groupOfCashParametersTreeNode in this.listOfGroupsOfCashParameters.Nodes)
            {
                // Each group node's Tag holds the view that shows that group. Only groups shown in
                // a DataGrid bound to a DataTable are inspected.
                object tag = groupOfCashParametersTreeNode.Tag;
                if (tag.GetType() == typeof(DataGrid))
                {
                    DataGrid dataGrid = (DataGrid)tag;
                    if (dataGrid.DataSource.GetType() == typeof(DataTable))
                    {
                        DataTable table = (DataTable)dataGrid.DataSource;
                        // Only the table named cashPvgNumericalParametersTableName is
                        // range-checked. Other parameter tables pass without checks.
                        if (table.TableName == this.cashPvgNumericalParametersTableName)
                        {
                            foreach (DataRow row in table.Rows)
                            {
                                // The value column must hold a boxed int, because the direct cast
                                // throws for any other stored type.
                                int value = (int)row[this.valueColumnName];
                                // The key column holds the CashPvg number, which is cast back to
                                // the enum to look up its bounds.
                                CashPvg key = (CashPvg)((int)row[this.keyColumnName]);

                                // Bounds come from the two helpers below. For example,
                                // CashAcquiringTimeout gets the range 20..1000.
                                int minValue = this.GetMinValue(key);
                                int maxValue = this.GetMaxValue(key);

                                // A value below its minimum fails. For example,
                                // CashAcquiringTimeout = 15 fails because 15 < 20.
                                if (value < minValue)
                                {
                                    //check value
                                    string parameterName = (string)row[this.descriptionColumnName];
                                    message = UIResourceManager.GetString(3116);
                                    // The message resource is a format string that gets the
                                    // parameter's description as {0} and the bound as {1}.
                                    message = String.Format(message, parameterName, minValue);
                                    SAMessage.ShowInformation(this, message);
                                    return false;
                                }
                                // A value above its maximum fails. For example,
                                // CashShiftMaxHoursQuantity = 31 exceeds 30.
                                if (value > maxValue)
                                {
                                    //check value
                                    string parameterName = (string)row[this.descriptionColumnName];
                                    message = UIResourceManager.GetString(20242);
                                    message = String.Format(message, parameterName, maxValue);
                                    SAMessage.ShowInformation(this, message);
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            //verify video surveillance system properties
            foreach (TreeNode node in this.listOfVideoSurveillanceSystems.Nodes)
            {
                // Only the surveillance systems whose tree node is checked are validated.
                // Unchecked systems may keep blank or invalid properties.
                if (node.Checked == true)
                {
                    // The node Tag carries the grid that lists that system's properties.
                    VideoSurveillanceSystemsListItemTag itemTag = (VideoSurveillanceSystemsListItemTag)node.Tag;
                    DataGridView dataGridView = itemTag.DataGridView;
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        // The value cell is found by column name, and only text-box cells are
                        // checked. Cells of other types, such as combo or check cells, are
                        // skipped.
                        DataGridViewCell cell = row.Cells[this.propertyValueColumnName];
                        if (cell is DataGridViewTextBoxCell)
                        {
                            // Convert.ToString turns a null cell value into an empty string, so an
                            // untouched cell fails the empty checks below.
                            string value = Convert.ToString(cell.Value).Trim();
                            // Each grid row's Tag names the property it edits. That property
                            // decides which rules apply, and properties not listed in the switch
                            // are not checked.
                            CashSPvg property = (CashSPvg)row.Tag;
                            switch (property)
                            {
                                // Each failure below also switches the tab control to the
                                // surveillance page, so the user sees the row that needs fixing.
                                case CashSPvg.SPvg_Sara_PortNumber:
                                    if (value.Length == 0)
                                    {
                                        message = UIResourceManager.GetString(3721);
                                        SAMessage.ShowInformation(this, message);
                                        this.tabControl.SelectTab(this.tpVideoSurveillanceSystems);
                                        return false;
                                    }
                                    break;

                                case CashSPvg.SPvg_Sara_CameraInUse:
                                    if (value.Length == 0)
                                    {
                                        message = UIResourceManager.GetString(3722);
                                        SAMessage.ShowInformation(this, message);
                                        this.tabControl.SelectTab(this.tpVideoSurveillanceSystems);
                                        return false;
                                    }

                                    // The camera number must be a non-empty whole number in the
                                    // ushort range 0..65535. For example, "-1" and "70000" both
                                    // fail.
                                    ushort sara_CameraInUse;
                                    if (ushort.TryParse(value, out sara_CameraInUse) == false)
                                    {
                                        message = UIResourceManager.GetString(3723);
                                        // The message is filled in with the allowed range, taken
                                        // from ushort.MinValue and ushort.MaxValue.
                                        message = String.Format(message, (ushort.MinValue).ToString(), (ushort.MaxValue).ToString());
                                        SAMessage.ShowInformation(this, message);
                                        this.tabControl.SelectTab(this.tpVideoSurveillanceSystems);
                                        return false;
                                    }

                                    break;

                                case CashSPvg.SPvg_Sara_HostName:
                                    if (value.Length == 0)
                                    {
                                        message = UIResourceManager.GetString(3724);
                                        SAMessage.ShowInformation(this, message);
                                        this.tabControl.SelectTab(this.tpVideoSurveillanceSystems);
                                        return false;
                                    }
                                    break;

                                // The minimum sound-play quantity follows the same rule as the
                                // camera number: non-empty, and parsing as a ushort.
                                case CashSPvg.SPvg_Sara_SoundPlayMinQuant:
                                    if (value.Length == 0)
                                    {
                                        message = UIResourceManager.GetString(3725);
                                        SAMessage.ShowInformation(this, message);
                                        this.tabControl.SelectTab(this.tpVideoSurveillanceSystems);
                                        return false;
                                    }

                                    ushort sara_SoundPlayMinQuant;
                                    if (ushort.TryParse(value, out sara_SoundPlayMinQuant) == false)
                                    {
                                        message = UIResourceManager.GetString(3726);
                                        message = String.Format(message, (ushort.MinValue).ToString(), (ushort.MaxValue).ToString());
                                        SAMessage.ShowInformation(this, message);
                                        this.tabControl.SelectTab(this.tpVideoSurveillanceSystems);
                                        return false;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Reached only when no check above returned false.
            return true;
        }

        /// <summary>
        /// Returns the smallest accepted value for a numerical parameter. Keys that are not listed
        /// default to 1.
        /// </summary>
        private int GetMinValue(CashPvg key)
        {
            switch (key)
            {
                case CashPvg.CashCalculatorIntegrated:
                case CashPvg.CP_ChequeDoubling_MinSumQuant:
                case CashPvg.CashCalculatorEnable:
                case CashPvg.CP_UnfinishedChequeAct:
                case CashPvg.CP_AutoPrintCheques_AutoLogging:
                case CashPvg.CashAcquiringEnterToPin:
                case CashPvg.CP_ChequeDoubling_PrintDoubleCheques:
                case CashPvg.CashLockCashierLogin:
                case CashPvg.CashNoDelTenderAfterPrintCope:
                case CashPvg.CashNoDelTenderAfterCloseCope:
                case CashPvg.CashPrintSlipCopy:
                case CashPvg.CashAdditionalMonitorEnable:
                // The editor's own defaults of these are 0 (off).
                case CashPvg.PV_CASHIER_REFRESH_COMPONENTSMINUTE:
                case CashPvg.CONST_CHECK_NUMBER_LENGTH:
                case CashPvg.PV_DATA_TRANSFER_BATCH_COUNT:
                case CashPvg.PV_DATA_TRANSFER_DATE_PERIOD:
                case CashPvg.PV_DATA_TRANSFER_CYCLIC_COUNT:
                case CashPvg.PV_SAVE_LOCKED_SALDO:
                case CashPvg.PV_QRCODE_GROUPING_DELIMITER:
                case CashPvg.PV_ALT_SCO_PACK_GROUP:
                    return 0; // value does not have its boundaries

                case CashPvg.CashAutoLockTimeout:
                case CashPvg.CashAutoLogoutTimeout:
                case CashPvg.CashMaxPositionsInCheque:
                case CashPvg.CashMaxChequeSum:
                case CashPvg.CashAcquiringTerminalNumber:
                // The editor's own defaults of these are -1 (not used).
                case CashPvg.PV_CASH_POINT_NAME:
                case CashPvg.TERMINAL_NAME:
                case CashPvg.PV_PF_PAYES_FROM:
                case CashPvg.PV_USE_OFFLINE_PROCESSING:
                case CashPvg.PV_ALT_SCO_GROUP:
                    return -1; // -1 means the value is not used

                // CashTimeDigitalAssistant_InitiationPeriod has no case in GetMaxValue, so its
                // accepted range is 24..int.MaxValue.
                case CashPvg.CashTimeDigitalAssistant_InitiationPeriod:
                    return 24;

                case CashPvg.CashAcquiringTimeout:
                case CashPvg.CashAcquiringTimeoutPIN:
                case CashPvg.CashAcquiringTimeoutStatus:
                    return 20; // seconds

                case CashPvg.CashPrintStandartReportPeriod:
                case CashPvg.CashPrintOfdReport:
                    return 10; // minutes

                case CashPvg.CashShiftMaxHoursQuantity:
                case CashPvg.CashShiftMaxHoursQuantity2:
                    return 6; // h
                // Any key not listed, such as CashInvoicePrintingMinDifference, gets a minimum of
                // 1. Combined with its maximum of 20 below, its range is 1..20.
                default:
                    return 1; // value >= 1 
            }
                        
        }

        /// <summary>
        /// Returns the largest accepted value for a numerical parameter. Only the listed keys have
        /// an upper limit.
        /// </summary>
        private int GetMaxValue(CashPvg key)
        {
            switch (key)
            {
                // These keys pair with a minimum of 0 from GetMinValue, so their accepted range is
                // 0..100.
                case CashPvg.CashCalculatorEnable:
                case CashPvg.CP_ChequeDoubling_MinSumQuant:
                case CashPvg.CP_ChequeDoubling_PrintDoubleCheques:
                    return 100; // percent

                // This key has no minimum case, so it keeps the default minimum of 1.
                case CashPvg.CashInvoicePrintingMinDifference:
                    return 20; // %

                case CashPvg.CashAcquiringTimeout:
                case CashPvg.CashAcquiringTimeoutPIN:
                case CashPvg.CashAcquiringTimeoutStatus:
                    return 1000; // seconds

                case CashPvg.CashPrintStandartReportPeriod:
                case CashPvg.CashPrintOfdReport:
                    return 500; // minutes

                case CashPvg.CashShiftMaxHoursQuantity:
                case CashPvg.CashShiftMaxHoursQuantity2:
                    return 30; // h
                // int.MaxValue means no upper limit, because no int value can be greater than it.
                default:
                    return int.MaxValue;
            }
        }

        /// <summary>
        /// Sets DialogResult to OK on the UI thread, whichever thread calls it.
        /// </summary>
        private void SetFormOkDialogResult()
        {
            // InvokeRequired is true when the caller is not on the thread that created the form's
            // handle.
            if (this.InvokeRequired)
            {
                MethodInvoker method = this._SetFormOkDialogResult;
                // Invoke waits until the UI thread has run the setter, so the result is set before
                // this method returns.
                this.Invoke(method);
            }
            else
            {
                this._SetFormOkDialogResult();
            }
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with the OK result.
        /// </summary>
        private void _SetFormOkDialogResult()
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Returns the text of the profile name box, reading it on the UI thread when called from
        /// another thread.
        /// </summary>
        private string GetCashProfileName()
        {
            if (this.InvokeRequired)
            {
                StringDelegate GetCashProfileName = new StringDelegate(this._GetCashProfileName);
                // Invoke returns the delegate's result as object, and Convert.ToString turns it
                // back into a string.
                return Convert.ToString(this.Invoke(GetCashProfileName));
            }
            else
            {
                return this._GetCashProfileName();
            }
        }

        /// <summary>
        /// Returns the name as typed. Callers trim it themselves.
        /// </summary>
        private string _GetCashProfileName()
        {
            return this.cashProfileNameTextBox.Text;
        }

        /// <summary>
        /// Gets the profile properties table on the UI thread, using the same Invoke pattern as the
        /// name getter.
        /// </summary>
        private Hashtable GetCashProfileProperties()
        {
            if (this.InvokeRequired)
            {
                HashtableDelegate GetCashProfileProperties = new HashtableDelegate(this._GetCashProfileProperties);
                // The object that Invoke returns is cast back to the Hashtable the inner method
                // produced.
                return (Hashtable)this.Invoke(GetCashProfileProperties);
            }
            else
            {
                return this._GetCashProfileProperties();
            }
        }
    }
}
