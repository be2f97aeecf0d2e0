/*
 * Dialog for adding, modifying or restoring a subgroup within a sareaId, with an optional parent
 * and picture. The constructor stores the ids, centres the window on the owner and subscribes to
 * domain events. Load starts _LoadData on a thread-pool thread; except in Add mode, it loads the
 * record, and the form fills its controls when extGrpDomain raises SourceUpdatingWasFinished.
 * Accept validates on the UI thread, then _SaveData on a worker thread builds an ExtGrpInfo, calls
 * Add, Modify or Restore, saves through mainDomain and sets DialogResult. A splash window shows
 * progress text from both domains; Closing unsubscribes, releases images and clears the domain.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using QuaneRen.MP2003.SAManager.Domain;
using QuaneRen.MP2003.SAManager.Domain.Helpers;


namespace QuaneRen.MP2003.SAManager.GUI.ChildForms
{
	public class UpdateExtGrpForm : System.Windows.Forms.Form
	{
		#region UI

		#region UI Controls

		private System.Windows.Forms.TextBox tbExtGrpName;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.CheckBox cbGrpIsRoot;
		private System.Windows.Forms.GroupBox infoGroupBox;
		private System.Windows.Forms.GroupBox actionGroupBox;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.CheckBox cbUsePicture;
		private System.Windows.Forms.Button btnChoosePicture;
		private System.Windows.Forms.Label lblPicture;
		#endregion UI Controls
	
		#endregion

		private System.ComponentModel.Container components = null;
		private IUpdateExtGrpFormDomain mainDomain = null;
		private IUpdateExtGrpFormExtGrpDomain extGrpDomain = null;
		private IUpdateExtGrpFormShowExtGrpDomain showExtGrpDomain = null;

		/// <summary>
		/// Converts between stored picture bytes and Image objects; its resources are released in
		/// the Closing handler.
		/// </summary>
		private ImageConverter imageConverter;

		/// <summary>
		/// Shown while loading or saving and hidden in each finally block; its text follows the
		/// domains' progress events.
		/// </summary>
		private Splash splash;

		#region Класс содержит информацию о работе экрана

		/// <summary>
		/// Действия, которые может совершить пользователь с подгруппой
		/// </summary>
		private UserActionType actionType;
		/// <summary>
		/// Null means the subgroup has no parent. The root checkbox is then forced on and locked,
		/// and saving writes a null parent.
		/// </summary>
		private int? currentParentExtGrpId;
		/// <summary>
		/// Nullable because Add has no id yet; Modify and Restore read .Value both when loading and
		/// when saving.
		/// </summary>
		private int? currentExtGrpId;
		/// <summary>
		/// May be replaced by the loaded record's SareaId, which is also the area used for the
		/// duplicate-name lookup.
		/// </summary>
		private int currentSareaId;

		#endregion Класс содержит информацию о работе экрана



		#region Конструторы

		/// <summary>
		/// Конструктор для обновления или добавления подгруппы
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="mainDomain"></param>
		/// <param name="actionType"></param>
		/// <param name="extGrpId"></param>
		public UpdateExtGrpForm(Form owner, IUpdateExtGrpFormDomain mainDomain, UserActionType actionType, 
			int? parentExtGrpId, int? extGrpId, int sareaId)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Owner = owner;
			// отображаем окно по середине указанного родителя
			this.ShowInTaskbar = false;
			// Centres on the owner's client area using the form's full size. For example, an
			// 800x600 client area and a 340x200 form give left 230 and top 200 before conversion
			// to screen coordinates.
			int middleOfOwner_X = this.Owner.ClientRectangle.Width / 2;
			int middleOfOwner_Y = this.Owner.ClientRectangle.Height / 2;
			int left = middleOfOwner_X - this.Width / 2;
			int top = middleOfOwner_Y - this.Height / 2;
			this.Location = this.Owner.PointToScreen(new System.Drawing.Point(left, top));

			// Сохраняем действие пользователя
			this.actionType = actionType;
			// Сохраняем текущее значение Id подгруппы лекарств для удобства
			this.currentExtGrpId = extGrpId;
			this.currentParentExtGrpId = parentExtGrpId;
			this.currentSareaId = sareaId;

			if (currentParentExtGrpId == null)
			{
				// ставим галочку "Подгруппа верхнего уровня"
				cbGrpIsRoot.Checked = true; 
				// отключаем возможность изменить значение свойства "Подгруппа верхнего уровня"
				cbGrpIsRoot.Enabled = false;
			}
		
			// Формируем заголовок окна
			switch (actionType)
			{
				case UserActionType.Add:
					this.Text = UIResourceManager.GetString("AddingExtGrpWindowCaption");
					break;
				case UserActionType.Modify:
					this.Text = UIResourceManager.GetString("UpdatingExtGrpWindowCaption");
					break;
				case UserActionType.Restore:
					this.Text = UIResourceManager.GetString("RestoringExtGrpWindowCaption");
					break;
			}

			// Инициализируем NotificationDomain
			this.splash = new Splash(owner);

			// Присваиваем переменной mainDomain ссылку на домен, полученный извне
			this.mainDomain = mainDomain;
			// Регистрируемся на события домена
			this.mainDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);
			// Each handler subscribed here is removed with a matching delegate in
			// UpdateExtGrpForm_Closing.
			this.extGrpDomain = mainDomain.IExtGrpDomain;
			this.extGrpDomain.SourceUpdatingWasFinished += new MethodInvoker(this.extGrpDomain_SourceUpdatingWasFinished);
			this.extGrpDomain.NeedToUpdateDBOperationInformation += new InfoEventHandler(this.extGrpDomain_NeedToUpdateDBOperationInformation);
			this.showExtGrpDomain = this.extGrpDomain.IShowDomain;

			// Инициализируем конвертер фоток
			this.imageConverter = new ImageConverter();
		}

		#endregion


		#region Disposing

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{			
			if( disposing && components != null) components.Dispose();
			base.Dispose( disposing );
		}

		#endregion Disposing




		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateExtGrpForm));
			this.tbExtGrpName = new System.Windows.Forms.TextBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.cbGrpIsRoot = new System.Windows.Forms.CheckBox();
			this.infoGroupBox = new System.Windows.Forms.GroupBox();
			this.lblPicture = new System.Windows.Forms.Label();
			this.btnChoosePicture = new System.Windows.Forms.Button();
			this.cbUsePicture = new System.Windows.Forms.CheckBox();
			this.actionGroupBox = new System.Windows.Forms.GroupBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.infoGroupBox.SuspendLayout();
			this.actionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbExtGrpName
			// 
			resources.ApplyResources(this.tbExtGrpName, "tbExtGrpName");
			this.tbExtGrpName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbExtGrpName.Name = "tbExtGrpName";
			// 
			// nameLabel
			// 
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.Name = "nameLabel";
			// 
			// cbGrpIsRoot
			// 
			resources.ApplyResources(this.cbGrpIsRoot, "cbGrpIsRoot");
			this.cbGrpIsRoot.Name = "cbGrpIsRoot";
			// 
			// infoGroupBox
			// 
			resources.ApplyResources(this.infoGroupBox, "infoGroupBox");
			this.infoGroupBox.Controls.Add(this.lblPicture);
			this.infoGroupBox.Controls.Add(this.btnChoosePicture);
			this.infoGroupBox.Controls.Add(this.cbUsePicture);
			this.infoGroupBox.Controls.Add(this.nameLabel);
			this.infoGroupBox.Controls.Add(this.cbGrpIsRoot);
			this.infoGroupBox.Controls.Add(this.tbExtGrpName);
			this.infoGroupBox.Name = "infoGroupBox";
			this.infoGroupBox.TabStop = false;
			// 
			// lblPicture
			// 
			this.lblPicture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.lblPicture, "lblPicture");
			this.lblPicture.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.lblPicture.Name = "lblPicture";
			// 
			// btnChoosePicture
			// 
			resources.ApplyResources(this.btnChoosePicture, "btnChoosePicture");
			this.btnChoosePicture.Name = "btnChoosePicture";
			this.btnChoosePicture.Click += new System.EventHandler(this.btnChoosePicture_Click);
			// 
			// cbUsePicture
			// 
			resources.ApplyResources(this.cbUsePicture, "cbUsePicture");
			this.cbUsePicture.Name = "cbUsePicture";
			this.cbUsePicture.UseVisualStyleBackColor = true;
			this.cbUsePicture.CheckedChanged += new System.EventHandler(this.cbUsePiсture_CheckedChanged);
			// 
			// actionGroupBox
			// 
			resources.ApplyResources(this.actionGroupBox, "actionGroupBox");
			this.actionGroupBox.Controls.Add(this.button1);
			this.actionGroupBox.Controls.Add(this.button2);
			this.actionGroupBox.Name = "actionGroupBox";
			this.actionGroupBox.TabStop = false;
			// 
			// button1
			// 
			resources.ApplyResources(this.button1, "button1");
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Name = "button1";
			// 
			// button2
			// 
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// UpdateExtGrpForm
			// 
			this.AcceptButton = this.button2;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.button1;
			this.Controls.Add(this.infoGroupBox);
			this.Controls.Add(this.actionGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateExtGrpForm";
			this.Load += new System.EventHandler(this.UpdateExtGrpForm_Load);
			this.button1.Click += new System.EventHandler(this.cancelButton_Click);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateExtGrpForm_Closing);
			this.infoGroupBox.ResumeLayout(false);
			this.infoGroupBox.PerformLayout();
			this.actionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#region Комментарии

		/// <summary>
		/// Завершение загрузки данных о подгруппах лекарств в модель
		/// </summary>
		private void ProcessEndingUpdatingExtGrpSource()
		{
			// A null Source leaves the controls as the constructor set them.
			ExtGrpInfo extGrpInfo = showExtGrpDomain.Source;

			if (extGrpInfo != null)
			{
				this.tbExtGrpName.Text = extGrpInfo.ExtGrpName;

				// Ticking cbUsePicture here also fires its CheckedChanged handler, which enables
				// the picture label and the choose button.
				if(extGrpInfo.ExtGrpPicture != null)
				{
					this.cbUsePicture.Checked = true;
					this.lblPicture.Image = imageConverter.BytesToImage(extGrpInfo.ExtGrpPicture);
				}
				
				// The loaded record overrides the constructor state. A root subgroup locks the
				// checkbox on, while a child subgroup leaves it editable so it can be made root.
				bool isRoot = !extGrpInfo.ParentExtGrpId.HasValue;
				this.cbGrpIsRoot.Checked = isRoot;
				this.cbGrpIsRoot.Enabled = !isRoot;

				currentSareaId = extGrpInfo.SareaId;

			}
		}

		#endregion

		#region Проверка правильности заполнения UI-элементов

		/// <summary>
		/// Проверка окна на наличие ошибок
		/// </summary>
		/// <returns></returns>
		private bool VerificationValuesOfUIElements()
		{
			// проверка контроля "Наименование подгруппы лекарства" на обязательное заполнение
			string tbValue = this.tbExtGrpName.Text.Trim();
			if (tbValue.Length == 0)
			{
				string messageBoxMessage = UIResourceManager.GetString("Verification_ExtGrpMustHaveValue");
				SAMessage.ShowInformation(this, messageBoxMessage);
				return false;
			}

			// проверяем тот факт, что наименования подгрупп не совпадали
			ExtGrpInfo extGrp = this.extGrpDomain.GetExtGrpInfo(tbValue, currentSareaId);
			// Searches by the trimmed name inside currentSareaId only, so the same name in another
			// area does not clash.
			if (extGrp != null) // значит такое название подгруппы лекарств в БД найдено
			{
				// Compares an int with an int?. In Add mode currentExtGrpId is null, so any found
				// record counts as another subgroup; in Modify, finding the record itself passes.
				if(extGrp.ExtGrpId != currentExtGrpId) 
				{
					if (!extGrp.Delflag)
					{
						string messageBoxMessage = UIResourceManager.GetString("Verification_ExtGrpAlreadyExists");
						SAMessage.ShowInformation(this, messageBoxMessage);
						return false;
					}
					else
					{
						// A deleted subgroup with the same name also blocks the save, but with its
						// own message.
						string messageBoxMessage = UIResourceManager.GetString("Verification_ExtGrpDeleted");
						SAMessage.ShowInformation(this, messageBoxMessage);
						return false;
					}
			
				}
			}

			bool checkPictureUsage = ControlHelper.GetPropertyValue<bool, System.Windows.Forms.CheckBox>(this.cbUsePicture, "Checked");
			// Ticking "use picture" without choosing an image blocks the save.
			if (checkPictureUsage && this.lblPicture.Image == null)
			{
				string messageBoxMessage = UIResourceManager.GetString("Verification_ChoosePictureOrDontUse");
				SAMessage.ShowInformation(this, messageBoxMessage);
				return false;
			}

			return true;
		}

		#endregion



		#region Вспомогательные методы для отображения данных в форме

		/// <summary>
		/// Инициировать асинхронное обновление данных
		/// </summary>
		private void LoadData()
		{
			// BeginInvoke runs _LoadData on a thread-pool thread; no EndInvoke is called, so the
			// handlers inside it must report their own errors.
			MethodInvoker doLoadData = new MethodInvoker(this._LoadData);
			// запуск асинхронного вызова без обработки завершения выполнения и перехвата возможных исключений
			doLoadData.BeginInvoke(null, null);
		}

		/// <summary>
		/// Выполняется в отдельном потоке
		/// </summary>
		private void _LoadData()
		{
			try
			{
				splash.Show();

				// Add has nothing to load. Other modes need currentExtGrpId, and a null throws on
				// .Value, which the catch below reports.
				if (this.actionType != UserActionType.Add)
				{
					this.showExtGrpDomain.LoadRecordIntoDataSet(currentExtGrpId.Value);
				}

				return;
			}
			catch(Exception e)
			{
				// The splash is hidden here and again in finally, so on error Hide is called
				// twice.
				this.splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, e);
				return;
			}
			finally
			{
				splash.Hide();
			}
		}


		/// <summary>
		/// Инициировать асинхронное обновление данных
		/// </summary>
		private void SaveData()
		{
			MethodInvoker doSaveData = new MethodInvoker(this._SaveData);
			// запуск асинхронного вызова без обработки завершения выполнения и перехвата возможных исключений
			doSaveData.BeginInvoke(null, null);
		}

		/// <summary>
		/// Выполняется в отдельном потоке
		/// </summary>
		private void _SaveData()		
		{
			
			try
			{
				
				// Активируем окно ожидания
				this.splash.Show();
				// Создаем экземпляр для сохранения данных о подгруппе
                var extGrpInfo = new ExtGrpInfo();
				// заполняем в нем необходимые поля
				extGrpInfo.ExtGrpName = ControlHelper.GetPropertyValue<string, System.Windows.Forms.TextBox>(this.tbExtGrpName, "Text").Trim();

				// This runs on a worker thread; checkbox and text values are read through
				// ControlHelper.
				bool isRoot = ControlHelper.GetPropertyValue<bool, System.Windows.Forms.CheckBox>(this.cbGrpIsRoot, "Checked");;
				
				// определяем родительскую подгруппу
				extGrpInfo.ParentExtGrpId = (isRoot || !currentParentExtGrpId.HasValue)? null : currentParentExtGrpId;

				bool usePicture = ControlHelper.GetPropertyValue<bool, System.Windows.Forms.CheckBox>(this.cbUsePicture, "Checked");
				// With the box unticked the picture is saved as null, so any picture stored for
				// the subgroup is cleared.
				extGrpInfo.ExtGrpPicture = usePicture ? imageConverter.ImageToBytes(this.lblPicture.Image) : null;
			
				extGrpInfo.SareaId = currentSareaId;


				switch (this.actionType)
				{
					case UserActionType.Add:
						this.extGrpDomain.IUpdateDomain.Add(extGrpInfo);
						break;

					case UserActionType.Modify:
						// ExtGrpId is set only for Modify and Restore; Add leaves it at its
						// default.
						extGrpInfo.ExtGrpId = currentExtGrpId.Value;
						this.extGrpDomain.IUpdateDomain.Modify(extGrpInfo);
						break;

					case UserActionType.Restore:
						extGrpInfo.ExtGrpId = currentExtGrpId.Value;
						this.extGrpDomain.IUpdateDomain.Restore(extGrpInfo);
						break;
				}

				// Save runs after the update call, and DialogResult OK, which closes the dialog,
				// is set only if Save does not throw.
				this.mainDomain.Save();
				ControlHelper.SetPropertyValue<Form, DialogResult>(this, "DialogResult", DialogResult.OK);

				return;
			}
				// перехватываем серверное исключение метода и отображаем это пользователю, а также сохраняем его в общий лог приложения 
			catch(ServerPolicyException spe)
			{
				splash.Hide();
				SAMessage.ShowAndLogServerPolicyWarning(this, spe);
				return;
			}
			catch (Exception e)
			{
				splash.Hide();
				SAMessage.ShowAndLogApplicationError(this, e);
				return;
			}
			finally
			{
				this.splash.Hide();
			}
		}

		#endregion





		#region Обработчики событий окна

		#region Регистрируемся на собыбия внутри формы


		private void UpdateExtGrpForm_Load(object sender, System.EventArgs e)
		{
			// Асинхронное обновление источника данных
			LoadData();
		}

		/// <summary>
		/// Runs before the form closes. It removes the three domain subscriptions and frees the
		/// converter and picture label. It then clears mainDomain, which was passed in by the
		/// caller.
		/// </summary>
		private void UpdateExtGrpForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Дерегистрация
			this.extGrpDomain.SourceUpdatingWasFinished -= new MethodInvoker(this.extGrpDomain_SourceUpdatingWasFinished);
			this.extGrpDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(this.extGrpDomain_NeedToUpdateDBOperationInformation);
			this.mainDomain.NeedToUpdateDBOperationInformation -= new InfoEventHandler(this.mainDomain_NeedToUpdateDBOperationInformation);

			// Уничтожение картинки
			imageConverter.ReleaseAllResources();
			this.lblPicture.Dispose();

			// Очистка ресурсов домена
			this.mainDomain.Clear();
		}

		#endregion

		/// <summary>
		/// Validation runs synchronously on the UI thread; the dialog stays open until _SaveData
		/// sets the result.
		/// </summary>
		private void acceptButton_Click(object sender, System.EventArgs e)
		{
			if (!this.VerificationValuesOfUIElements())
				return; // отмена действия

			// Выполняем сохранение данных в отдельном потоке
			SaveData();
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void btnChoosePicture_Click(object sender, System.EventArgs e)
		{
			// Создаем контрол для выбора файла
			OpenFileDialog openFileDialog = new OpenFileDialog();

			// Устанавливаем для него начальные настройки
			openFileDialog.Filter = "Image files(*.gif;*.jpg;*.jpeg;*.bmp;*.png)|*.gif;*.jpg;*.jpeg;*.bmp;*.png";
			openFileDialog.FilterIndex = 1;
			// The picker starts in Consts.FoodPicPath; RestoreDirectory puts back the process's
			// current directory after the dialog closes.
			openFileDialog.InitialDirectory = Consts.FoodPicPath;
			openFileDialog.RestoreDirectory = true;

			//дальнейшие действия при нажатии на кнопку "Принять"
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Only a confirmed choice replaces the picture; cancelling keeps the previous
				// image.
				lblPicture.Image = Image.FromFile(openFileDialog.FileName);
			}
		}

		private void cbUsePiсture_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox box = (CheckBox)sender;
			// The chained assignment enables or disables both the picture label and the choose
			// button together with the checkbox.
			this.lblPicture.Enabled = btnChoosePicture.Enabled = box.Checked;
		}



		private void extGrpDomain_SourceUpdatingWasFinished()
		{
			MethodInvoker invoker = new MethodInvoker(this.ProcessEndingUpdatingExtGrpSource);
			// Invoke fills the controls on the UI thread and blocks the raising thread until that
			// is done.
			this.Invoke(invoker);
		}


		/// <summary>
		/// Обработчик события обновления информации о ходе обработки запрашиваемых данных
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="info"></param>
		private void extGrpDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			// Progress text from either domain goes to the same splash window.
			splash.SetText(info.message);
		}

		/// <summary>
		/// Обработчик события обновления информации о ходе обработки запрашиваемых данных
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="info"></param>
		private void mainDomain_NeedToUpdateDBOperationInformation(object sender, InfoEventArgs info)
		{
			splash.SetText(info.message);
		}

		#endregion
	}
}
