/*
 * Edits one named binary record whose value can be an image, a FastReport report, a cheque
 * template or an arbitrary file, and saves it through domain interfaces. In edit mode the record
 * is fetched on a worker thread. When the domain reports the source is ready,
 * ProcessEndingUpdatingBinaryDataSource runs on the UI thread, guesses the value's kind by trying
 * each decoder in turn, and binds one ValueData to the type combo box. The private ValueData class
 * keeps the raw bytes and builds a new typed object from them on every read, so each editing
 * action must assign its result back. Saving first checks the name on the UI thread. It then adds
 * or modifies on a worker thread that reads controls through Invoke, commits with mainDomain.Save
 * and closes the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
using Drawing = System.Drawing;
using IO = System.IO;
using FastReport;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.Globals.PrintService.Templates;
using QuaneRen.Globals.PrintService.Templates.Cheque;
using TemplateEditor;

namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
    public partial class UpdateBinaryDataForm : Form
    {
        #region Variables

          /// <summary>
          /// Commits the pending add or modify with Save, is cleared when the form closes, and
          /// feeds progress text to the splash.
          /// </summary>
          private IUpdateBinaryDataFormDomain mainDomain;
          /// <summary>
          /// Looks up records by name for the uniqueness check and hands out the add and modify
          /// domains used by _SaveData.
          /// </summary>
          private IUpdateBinaryDataFormBinaryDataDomain binaryDataDomain;
          /// <summary>
          /// Loads the edited record by id and exposes it through Source for
          /// ProcessEndingUpdatingBinaryDataSource.
          /// </summary>
          private IUpdateBinaryDataFormShowBinaryDataDomain showBinaryDataDomain;
          /// <summary>
          /// AddRecord skips loading and makes _SaveData call Add; RecordChangesType makes it call
          /// Modify with currentStringId.
          /// </summary>
          private UserActionType userAction;
          /// <summary>
          /// Id of the record being edited; the uniqueness check compares it with the id found for
          /// the entered name, so a record may keep its own name.
          /// </summary>
          private int currentStringId;

          /// <summary>
          /// Progress window shown by the worker-thread load and save and updated by both
          /// NeedToUpdateDBOperationInformation handlers.
          /// </summary>
          private Splash splash;
          /// <summary>
          /// Passed to every image ValueData for byte/image conversion; its resources are released
          /// when the form closes.
          /// </summary>
          private readonly ImageConverter imageConverter;

          private TfrxDesignerClass designer;
          /// <summary>
          /// The ValueData whose report is open in the designer; designer_OnSaveReport writes the
          /// saved report back into it.
          /// </summary>
          private ValueData desingValueData;

        #endregion

        #region Delegates

          /// <summary>
          /// Signatures used to call the control-reading helpers through Invoke from the save
          /// worker thread.
          /// </summary>
          private delegate byte[] BinaryDataDelegate();
          private delegate int Int32Delegate();
          private delegate string StringDelegate();

        #endregion

        #region methods

          /// <summary>
          /// Обработка события 'Окончание получения источника данных'
          /// </summary>
          private void ProcessEndingUpdatingBinaryDataSource()
          {
              // Является ли источник данных пустым?
              BinaryDataInfo source = showBinaryDataDomain.Source;
              // When no record was found nothing is changed on the form.
              if (source.RecordWasFound)
              {

                  stringNameTextBox.Text = source.BinaryDataName;
                  // The checkbox mirrors whether a value exists, and its CheckedChanged handler
                  // enables or disables the value panel to match.
                  cbUsePicture.Checked = !source.IsBinaryDataValueNull;

                  // This return comes before the try block, so the finally that fills the type
                  // combo box does not run for a null value.
                  if (source.IsBinaryDataValueNull)
                  {
                      lblPicture.BackgroundImage = null;
                      return;
                  }

                  // Decoders are tried in order: image, FastReport, template, then plain file. The
                  // first that succeeds adds its ValueData and returns, and the finally still
                  // runs, so items holds exactly one entry when it is bound.
                  ValueData valueData;
                  List<ValueData> items = new List<ValueData>();

                  try
                  {
                      try
                      {// Попробуем интерепретировать значение как Image
                          // Reading Image runs the converter. If it throws, or returns null so
                          // that image.Height throws, the catch moves on to the next kind before
                          // anything is added.
                          valueData = new ValueData(source.BinaryDataValue, imageConverter);
                          Drawing.Image image = valueData.Image;
                          items.Add(valueData);
                          // Images larger than the picture box in either direction are zoomed to
                          // fit and smaller ones are centred; a 400×80 image in the 271×105 box is
                          // too wide and zooms.
                          if (image.Height > lblPicture.Height || image.Width > lblPicture.Width)
                          {
                              lblPicture.BackgroundImageLayout = ImageLayout.Zoom;
                          }
                          else
                          {
                              lblPicture.BackgroundImageLayout = ImageLayout.Center;
                          }
                          lblPicture.BackgroundImage = image;
                          return;
                      }
                      catch (Exception)
                      {
                          lblPicture.BackgroundImage = null;
                      }

                      try
                      {// Попробуем интерепретировать как FastReport
                          // The bytes are treated as a report only when their UTF-8 text contains
                          // the closing TfrxReport tag; otherwise this block adds nothing and
                          // falls through to the template attempt.
                          string value = System.Text.Encoding.UTF8.GetString(source.BinaryDataValue);
                          if (value.Contains("</TfrxReport>"))
                          {
                              FrxDataSet frxDataSet = new FrxDataSet();
                              // The report gets an empty copy of the WarrantyData table's
                              // structure as its dataset, which the FastReport getter binds to
                              // every report it builds.
                              frxDataSet.Tables.Add((new CashDeskFastReportDataSet()).WarrantyData.Clone());

                              // Reading this.Handle touches the control, which is fine only
                              // because this method runs on the UI thread through Invoke.
                              valueData = new ValueData(source.BinaryDataValue, frxDataSet, this.Handle);
                              // Reading FastReport loads the bytes into a new report purely as a
                              // parse test; if loading throws, the item is not added.
                              TfrxReport report = valueData.FastReport;

                              items.Add(valueData);
                              return;
                          }
                      }
                      catch (Exception)
                      {
                      }

                      try
                      {// Попробуем интерепретировать значение как Template
                          // NonFiscalPos is kept as the template type for every later rebuild.
                          // Reading Template parses the bytes, and an exception skips to the file
                          // fallback.
                          valueData = new ValueData(source.BinaryDataValue, TemplateType.NonFiscalPos);
                          ChequeBodyTemplate template = valueData.Template;
                          items.Add(valueData);
                          return;
                      }
                      catch(Exception)
                      { } 

                      try
                      {// Попалаем интерепретировать как файл
                          // The file constructor only stores the bytes, so any value not
                          // recognised above ends up here as a raw file.
                          valueData = new ValueData(source.BinaryDataValue);
                          items.Add(valueData);
                          return;
                      }
                      catch (Exception)
                      { }
                  }
                  finally
                  {
                      // With no DisplayMember or ValueMember set, the combo box shows each item's
                      // ToString text and SelectedValue returns the ValueData itself, which the
                      // handlers cast back. The selection drives
                      // gbValueDataType_SelectedIndexChanged to show that kind's panel.
                      gbValueDataType.DataSource = items;
                      gbValueDataType.SelectedIndex = 0;

                      // Disabled so the kind detected for an existing record cannot be switched by
                      // the user.
                      gbValueDataType.Enabled = false;
                  }
              }
          }

          /// <summary>
          /// New records have nothing to fetch.
          /// </summary>
          private void LoadData()
          {
              if (userAction == UserActionType.AddRecord) return;

              MethodInvoker method = new MethodInvoker(_LoadData);
              // BeginInvoke runs _LoadData on a thread-pool thread so the form stays responsive.
              // No callback or EndInvoke is used, so errors are handled only inside _LoadData.
              method.BeginInvoke(null,null);
          }

          private void _LoadData()
          {
              try
              {
                  // Runs off the UI thread. The finally hides the splash whether the load succeeds
                  // or fails, and errors are shown and logged against this form.
                  splash.Show();
                  // Загрузка данных с сервера
                  showBinaryDataDomain.LoadRecordIntoDataSet(currentStringId);

              }
              catch (Exception exception)
              {
                  splash.Hide();
                  SAMessage.ShowAndLogApplicationError(this, exception);
              }
              finally
              {
                  splash.Hide();
              }
          }

          private void SaveData()
          {
              // Same background pattern as LoadData; okButton_Click has already validated the name
              // on the UI thread before this point.
              MethodInvoker method = new MethodInvoker(_SaveData);
              method.BeginInvoke(null, null);
          }

          private void _SaveData()
          {
              try
              {
                  splash.Show();

                  // Both helpers marshal to the UI thread, because control properties are read
                  // here from the worker thread.
                  byte[] stringValue = GetBinaryDataValue();
                  string stringName = GetBinaryDataName();

                  // Only AddRecord and RecordChangesType write anything; any other action goes
                  // straight to Save.
                  switch (userAction)
                  {
                      case UserActionType.AddRecord:
                          IUpdateBinaryDataFormAddBinaryDataDomain addDomain = binaryDataDomain.IAddDomain;
                          addDomain.Add(stringName, stringValue);
                          break;
                      case UserActionType.RecordChangesType:
                          IUpdateBinaryDataFormModifyBinaryDataDomain modifyDomain = binaryDataDomain.IModifyDomain;
                          modifyDomain.Modify(currentStringId, stringName, stringValue);
                          break;
                      // Save runs for every action, and only a successful save reaches
                      // SetFormOkDialogResult, so a failure leaves the dialog open for another
                      // attempt.
                      default:
                          break;
                  }

                  // Запись изменений на сервер
                  mainDomain.Save();

                  // Убедимся в закрытии формы
                  SetFormOkDialogResult();
              }

              catch (ServerPolicyException exception)
              {
                  splash.Hide();
                  // Server policy rejections are shown as warnings and other failures as
                  // application errors; in both cases the form stays open.
                  SAMessage.ShowAndLogServerPolicyWarning(this, exception);

              }
              catch (Exception exception)
              {
                  splash.Hide();
                  SAMessage.ShowAndLogApplicationError(this, exception);
              }
              finally
              {
                  splash.Hide();
              }
          }

          /// <summary>
          /// Проверяет корректность значений в полях,принимающих значения от клиента.
          /// </summary>
          /// <returns>true,если все введенные значения корректны,false,если обнаружены некорректные видимые значения.</returns>
          private bool VerificationValuesOfUIElements()
          {
              // Called on the UI thread from okButton_Click, so GetBinaryDataName reads the text
              // box directly; the trim makes a name of only spaces count as empty.
              string binaryDataName = GetBinaryDataName();

              if (binaryDataName.Length == 0)
              {
                  string warningMessage = UIResourceManager.GetString(8003);
                  SAMessage.ShowInformation(this, warningMessage);
                  return false;
              }

              BinaryDataInfo binaryData = binaryDataDomain.GetBinaryDataInfoByBinaryDataName(binaryDataName);
              // A name counts as a duplicate only when it belongs to another id: editing id 5
              // named "Logo" passes if the lookup finds id 5, but fails if it finds id 7.
              if (binaryData.RecordWasFound && binaryData.BinaryDataId != currentStringId)
              {
                  string warningMessage = UIResourceManager.GetString(8004);
                  SAMessage.ShowInformation(this, warningMessage);
                  return false;
              }
              return true;
          }

          private byte[] GetBinaryDataValue()
          {
              // Called from the save worker thread; Invoke blocks until _GetBinaryDataValue has
              // run on the UI thread and returns its array.
              if (InvokeRequired)
              {
                  BinaryDataDelegate function = new BinaryDataDelegate(_GetBinaryDataValue);
                  return (byte[])Invoke(function);
              }
              return _GetBinaryDataValue();
          }

          private byte[] _GetBinaryDataValue()
          {
              // Null is returned, and so stored, when the value checkbox is cleared or nothing is
              // selected; otherwise the selected ValueData's current raw bytes are used.
              if (cbUsePicture.Checked && gbValueDataType.SelectedValue != null && gbValueDataType.SelectedValue is ValueData)
              {
                  return ((ValueData)gbValueDataType.SelectedValue).ValueBytes;
              }
              return null;
          }

          private string GetBinaryDataName()
          {
              if (InvokeRequired)
              {
                  StringDelegate function = new StringDelegate(_GetBinaryDataName);
                  return (string)Invoke(function);
              }
              return _GetBinaryDataName();
          }

          private string _GetBinaryDataName()
          {
              // Trimmed so the emptiness check, the uniqueness lookup and the stored name all
              // ignore surrounding spaces.
              return stringNameTextBox.Text.Trim();
          }


          /// <summary>
          /// Устанавливает свойство <code>DialogResult.Ok</code> для формы.
          /// </summary>
          private void SetFormOkDialogResult()
          {
              // Reached from the save worker thread, so it marshals to the UI thread before
              // touching the form.
              if (InvokeRequired)
              {
                  MethodInvoker method = new MethodInvoker(_SetFormOkDialogResult);
                  Invoke(method);
              }
              else
              {
                  _SetFormOkDialogResult();
              }
          }

          private void _SetFormOkDialogResult()
          {
              // Setting DialogResult on a form shown modally closes it with that result.
              this.DialogResult = DialogResult.OK;
          }

        #endregion

        #region EventProcessing

            private void okButton_Click(object sender, EventArgs e)
            {
                // Validation runs first on the UI thread, and SaveData starts only when it passes.
                if (!VerificationValuesOfUIElements()) return;
                SaveData();
            }

            private void cancelButton_Click(object sender, EventArgs e)
            {
                this.DialogResult = DialogResult.Cancel;
            }

            private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
            {
                splash.SetText(info.message);
            }

            private void binaryDataDomain_SourceUpdatingWasFinished()
            {
                // Invoke runs ProcessEndingUpdatingBinaryDataSource on the form's thread, where
                // controls and the window handle may be used, and blocks the raising thread until
                // it completes.
                MethodInvoker method = new MethodInvoker(ProcessEndingUpdatingBinaryDataSource);
                Invoke(method);
            }

            private void binaryDataDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
            {
                splash.SetText(info.message);
            }

            private void UpdateBinaryDataForm_FormClosing(object sender, FormClosingEventArgs e)
            {
                // Unsubscribes so the domain objects no longer call into this form once it closes,
                // then clears domain state and frees the converter's resources.
                mainDomain.NeedToUpdateDBOperationInformation -= mainDomain_NeedToUpdateDBOperationInformation;
                binaryDataDomain.SourceUpdatingWasFinished -= binaryDataDomain_SourceUpdatingWasFinished;
                binaryDataDomain.NeedToUpdateDBOperationInformation -= binaryDataDomain_NeedToUpdateDBOperationInformation;
                mainDomain.Clear();
                imageConverter.ReleaseAllResources();
            }

            private void UpdateBinaryDataForm_Load(object sender, EventArgs e)
            {
                LoadData();
            }

            private void nameLabel_Click(object sender, EventArgs e)
            {

            }

            private void stringValueTextBox_TextChanged(object sender, EventArgs e)
            {

            }
            #endregion

            private void cbUsePicture_CheckedChanged(object sender, EventArgs e)
            {
                CheckBox cb = (CheckBox)sender;

                // Ticking the box enables the value editors. Unticking it also makes
                // _GetBinaryDataValue return null, so saving then stores no value.
                pnlValue.Enabled = cb.Checked;
            }

            private void btnChoosePicture_Click(object sender, EventArgs e)
            {
                ValueData valueData;

                // Needs a selected ValueData; without one the click does nothing.
                if (gbValueDataType.SelectedValue != null && gbValueDataType.SelectedValue is ValueData)
                    valueData = (ValueData)gbValueDataType.SelectedValue;
                else
                    return;

                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Image files(*.gif;*.jpg;*.jpeg;*.bmp;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.png";
                openFileDialog.FilterIndex = 1;
                openFileDialog.InitialDirectory = Consts.HallPicPath;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    Drawing.Image image = Drawing.Image.FromFile(openFileDialog.FileName);
                    // Same sizing rule as on load: zoom when either side exceeds the picture box,
                    // otherwise centre.
                    if (image.Height > lblPicture.Height || image.Width > lblPicture.Width)
                    {
                        lblPicture.BackgroundImageLayout = ImageLayout.Zoom;
                    }
                    else
                    {
                        lblPicture.BackgroundImageLayout = ImageLayout.Center;
                    }
                    lblPicture.BackgroundImage = image;

                    // The Image setter re-encodes the picture to bytes through the converter, and
                    // does nothing unless the selection is an image.
                    valueData.Image = image;
                }
            }

            private void gbValueDataType_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (gbValueDataType.SelectedValue != null && gbValueDataType.SelectedValue is ValueData)
                {// Выбранное значение валидно

                    // All four panels fill pnlValue and overlap, so all are hidden before the one
                    // matching the selected kind is shown; an unknown kind leaves none visible.
                    pnlImageValue.Visible = false;
                    pnlFastReportValue.Visible = false;
                    pnlTemplateValue.Visible = false;
                    pnlFileValue.Visible = false;

                    switch (((ValueData)gbValueDataType.SelectedValue).Type)
                    {
                        case ValueDataType.Template:
                            pnlTemplateValue.Visible = true;
                            break;

                        case ValueDataType.FastReport:
                            pnlFastReportValue.Visible = true;
                            break;

                        case ValueDataType.Image:
                            pnlImageValue.Visible = true;
                            break;

                        case ValueDataType.File:
                            pnlFileValue.Visible = true;
                            break;

                    }
                }
            }

            /// <summary>
            /// Writes the designer's report into desingValueData through the FastReport setter,
            /// which serialises it to bytes; Aborted is always set to false.
            /// </summary>
            private void designer_OnSaveReport(TfrxReport Value, bool SaveAs, out bool Aborted)
            {
                Aborted = false;
                desingValueData.FastReport = Value;
            }

            private void btnEditFastReport_Click(object sender, EventArgs e)
            {
                ValueData valueData;

                if (gbValueDataType.SelectedValue != null && gbValueDataType.SelectedValue is ValueData)
                    valueData = (ValueData)gbValueDataType.SelectedValue;
                else
                    return;

                // The template panel's edit button (button3) shares this handler. Templates
                // therefore go to TemplateEditorForm, and the edited template is written back only
                // on OK.
                if (valueData.Type == ValueDataType.Template)
                {
                    TemplateEditorForm templateEditor = new TemplateEditorForm(valueData.Template);
                    if (templateEditor.ShowDialog() == DialogResult.OK)
                        valueData.Template = templateEditor.Template;
                    templateEditor.Close();
                    return;
                }

                // Remembered for designer_OnSaveReport. FastReport returns a fresh report built
                // from the bytes, so designer edits persist only when written back through the
                // setter.
                desingValueData = valueData;
                // The window handle is narrowed to Int32 for the designer call.
                valueData.FastReport.DesignReportEx(true, false, this.Handle.ToInt32());
            }

            private void btnSaveFastReport_Click(object sender, EventArgs e)
            {
                ValueData valueData;

                if (gbValueDataType.SelectedValue != null && gbValueDataType.SelectedValue is ValueData)
                    valueData = (ValueData)gbValueDataType.SelectedValue;
                else
                    return;

                // Also wired to the template panel's save button (button2); SaveTemplateToFile
                // picks the template or report format from the value's kind.
                SaveTemplateToFile(valueData);
            }

            private void btnLoadFastReport_Click(object sender, EventArgs e)
            {
                ValueData valueData;

                if (gbValueDataType.SelectedValue != null && gbValueDataType.SelectedValue is ValueData)
                    valueData = (ValueData)gbValueDataType.SelectedValue;
                else
                    return;

                // Also wired to the template panel's load button (button1); LoadTemplateFromFile
                // picks the template or report format from the value's kind.
                LoadTemplateFromFile(valueData);
            }

            private void btnSaveFile_Click(object sender, EventArgs e)
            {
                ValueData valueData;
                ValueData selectedValue = gbValueDataType.SelectedValue as ValueData;

                if (selectedValue != null)
                    valueData = selectedValue;
                else
                    return;

                // Only File values are written out; clicks for other kinds are ignored.
                if (valueData.Type == ValueDataType.File)
                    SaveFile(valueData);
            }

            private void btnLoadFile_Click(object sender, EventArgs e)
            {
                ValueData valueData;
                ValueData selectedValue = gbValueDataType.SelectedValue as ValueData;

                if (selectedValue != null)
                    valueData = selectedValue;
                else
                    return;

                // Only File values are replaced from disk.
                if (valueData.Type == ValueDataType.File)
                    LoadFile(valueData);                
            }

            private void LoadTemplateFromFile(ValueData data)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                // Template values use the .tml filter, and every other kind uses the .fr3 filter.
                if (data.Type == ValueDataType.Template)
                    openFileDialog.Filter = "Шаблоны(*.tml)|*.tml";
                else
                    openFileDialog.Filter = "Отчет FastReport(*.fr3)|*.fr3";
                openFileDialog.FilterIndex = 1;
                openFileDialog.InitialDirectory = Consts.PrintTemplatePath;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    IO.FileStream fileStream = null;
                    try
                    {
                        if (data.Type == ValueDataType.Template)
                        {
                            fileStream = IO.File.Open(openFileDialog.FileName, IO.FileMode.Open);
                            // Template returns a new object each time, so it is loaded from the
                            // stream and then assigned back, which re-serialises it into the
                            // stored bytes.
                            var template = data.Template;
                            template.LoadState(fileStream);
                            data.Template = template;
                        }
                        else
                        {
                            // Same read-load-assign pattern: the report built from the current
                            // bytes is replaced from the file and written back through the setter.
                            var report = data.FastReport;
                            report.LoadReportFromFile(openFileDialog.FileName);
                            data.FastReport = report;
                        }
                    }
                    catch (Exception exception)
                    {
                        // Failures are logged and shown. The value keeps its previous bytes,
                        // because the assignment back comes only after a successful load.
                        QuaneRen.Globals.Log.Write(exception, this);
                        MessageBox.Show(exception.Message, "", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    finally
                    {
                        // Only the template branch opens a stream; the report loads by path on its
                        // own.
                        if (fileStream != null) fileStream.Close();
                    }
                }
            }

            private void SaveTemplateToFile(ValueData data)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                if (data.Type == ValueDataType.Template)
                    saveFileDialog.Filter = "Шаблоны(*.tml)|*.tml";
                else
                    saveFileDialog.Filter = "Отчет FastReport(*.fr3)|*.fr3";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    IO.FileStream fileStream = null;
                    try
                    {
                        if (data.Type == ValueDataType.Template)
                        {
                            // FileMode.Create overwrites an existing file of the same name.
                            fileStream = IO.File.Open(saveFileDialog.FileName, IO.FileMode.Create);
                            data.Template.SaveState(fileStream);
                        }
                        else
                        {
                            data.FastReport.SaveReportToFile(saveFileDialog.FileName);
                        }
                    }
                    catch (Exception exception)
                    {
                        QuaneRen.Globals.Log.Write(exception, this);
                        MessageBox.Show(exception.Message, "", System.Windows.Forms.MessageBoxButtons.OK,MessageBoxIcon.Hand);
                    }
                    finally
                    {
                        if (fileStream != null) fileStream.Close();
                    }
                }
            }

            private void LoadFile(ValueData data)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // The whole file replaces the value's bytes, whatever its format.
                        data.ValueBytes = IO.File.ReadAllBytes(openFileDialog.FileName);
                    }
                    catch (Exception exception)
                    {
                        QuaneRen.Globals.Log.Write(exception, this);
                        MessageBox.Show(exception.Message, "", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }

            private void SaveFile(ValueData data)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // If ValueBytes is null, WriteAllBytes throws ArgumentNullException, which
                        // is caught and shown like any other failure.
                        IO.File.WriteAllBytes(saveFileDialog.FileName,data.ValueBytes);
                    }
                    catch (Exception exception)
                    {
                        QuaneRen.Globals.Log.Write(exception, this);
                        MessageBox.Show(exception.Message, "", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }

        #region private class ValueData

            /// <summary>
            /// The kind of a ValueData; it decides which panel is shown and which typed property
            /// returns data.
            /// </summary>
            private enum ValueDataType
            {
                Template = 0,
                FastReport = 1,
                Image = 2,
                File = 3
            }

            /// <summary>
            /// Wraps one value's raw bytes with what is needed to decode them as its kind. Typed
            /// properties rebuild from the bytes on every get and re-encode on every set, while
            /// properties for other kinds return null or ignore the assignment. ValueBytes reads
            /// and writes the bytes with no kind check.
            /// </summary>
            private class ValueData
            {
                private Byte[] valueData;

                private TemplateType valueType;
                /// <summary>
                /// Assigned only by the constructors, so a ValueData never changes kind.
                /// </summary>
                private ValueDataType templateDataType;

                /// <summary>
                /// Dataset structure bound to every report the FastReport getter builds; when it is
                /// null, reports get no dataset.
                /// </summary>
                private FrxDataSet frxDataSet;

                private ImageConverter imageConverter;

                private IntPtr handle;

                public ValueDataType Type
                {
                    get { return templateDataType; }
                }

                public TfrxReport FastReport
                {
                    get
                    {
                        if (Type != ValueDataType.FastReport)
                            return null;


                        // A new report object is built on each read. It starts empty, and dialogs
                        // and progress display are turned off before it loads from the bytes.
                        TfrxReportClass report = new TfrxReportClass();
                        report.ClearReport();
                        report.ClearDatasets();
                        if (valueData != null)
                        {
                            IO.MemoryStream memoryStream = new IO.MemoryStream(valueData);
                            report.DisableDialogs = true;
                            report.ShowProgress = false;
                            report.Terminated = false;
                            report.LoadReportFromStream(memoryStream);
                            memoryStream.Close();
                        }

                        if (frxDataSet != null)
                        {
                            frxDataSet.UnbindFromReport(report);
                            frxDataSet.BindToReport(report);
                        }

                        return report;
                    }
                    set
                    {
                        if (Type != ValueDataType.FastReport)
                            return;

                        // Serialises the given report into a new byte array that replaces the
                        // stored value.
                        IO.MemoryStream memoryStream = new IO.MemoryStream();
                        value.SaveReportToStream(memoryStream);
                        valueData = memoryStream.ToArray();
                        memoryStream.Close();
                    }
                }

                public ChequeBodyTemplate Template
                {
                    get
                    {
                        if (Type != ValueDataType.Template)
                            return null;

                        // Null bytes give an empty template of the stored TemplateType rather than
                        // null.
                        ChequeBodyTemplate template = new ChequeBodyTemplate(valueType);
                        if (valueData == null)
                            return template;

                        IO.MemoryStream memoryStream = new IO.MemoryStream(valueData);
                        template.LoadState(memoryStream);
                        memoryStream.Close();

                        return template;
                    }
                    set
                    {
                        if (Type != ValueDataType.Template)
                            return;

                        IO.MemoryStream memoryStream = new IO.MemoryStream();
                        value.SaveState(memoryStream);
                        valueData = memoryStream.ToArray();
                        memoryStream.Close();
                    }
                }

                public Drawing.Image Image
                {
                    get 
                    {
                        // Null bytes return null, as do non-image kinds, so callers reading image
                        // sizes must expect it.
                        if (Type != ValueDataType.Image || valueData == null)
                            return null;
                        return imageConverter.BytesToImage(valueData);
                    }
                    set 
                    {
                        if (Type != ValueDataType.Image) 
                            return;

                        // The converter passed at construction turns the image into the stored
                        // bytes.
                        valueData = imageConverter.ImageToBytes(value);
                    }
                }

                /// <summary>
                /// Raw access used when saving and by the plain-file load and save; it works the
                /// same for every kind.
                /// </summary>
                public Byte[] ValueBytes
                {
                    get { return valueData; }
                    set { valueData = value; }
                }

                /// <summary>
                /// Each constructor fixes the kind and stores only the context that kind's typed
                /// property uses.
                /// </summary>
                public ValueData(Byte[] valueData, TemplateType templateType)
                {
                    this.valueData = valueData;
                    this.valueType = templateType;
                    templateDataType = ValueDataType.Template;
                }

                public ValueData(Byte[] valueData, FrxDataSet frxDataSet, IntPtr handle)
                {
                    this.valueData = valueData;
                    this.frxDataSet = frxDataSet;
                    this.handle = handle;
                    templateDataType = ValueDataType.FastReport;
                }

                public ValueData(Byte[] valueData, ImageConverter imageConverter)
                {
                    this.valueData = valueData;
                    this.imageConverter = imageConverter;
                    templateDataType = ValueDataType.Image;
                }

                public ValueData(Byte[] valueData)
                {
                    this.valueData = valueData;
                    templateDataType = ValueDataType.File;
                }

                /// <summary>
                /// Text the type combo box shows for this item, taken from UI resources by kind; an
                /// unknown kind shows an empty string.
                /// </summary>
                public override string ToString()
                {
                    switch (Type)
                    {
                        case ValueDataType.Template:
                            return UIResourceManager.GetString(8006);

                        case ValueDataType.FastReport:
                            return UIResourceManager.GetString(8005);

                        case ValueDataType.Image:
                            return UIResourceManager.GetString(8007);

                        case ValueDataType.File:
                            return UIResourceManager.GetString(8008);
                    }
                    return String.Empty;
                }
            }

        #endregion
    }
}
