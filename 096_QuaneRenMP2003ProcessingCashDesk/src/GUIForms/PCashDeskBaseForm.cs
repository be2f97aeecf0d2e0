/*
 * Serves as the generic base form for cash-desk screens. It ties each screen to the shared
 * DeviceManager and to a chain of owner and child forms, where the form with no child counts as
 * the top form. Device messages are passed to this form's own events on the view thread, but only
 * while the form is top-most and not closed. Device key-downs reach the main form's FastKeyDown,
 * which asks the child chain first and then matches its current fast keys. Fast keys are split
 * into permanent and temporary lists, and RegisterFastKeys rebuilds the active set whenever top
 * status or enablement changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    public abstract partial class PCashDeskBaseForm<TController, TPresenter> : PCashDeskView<TController, TPresenter>
         where TController : GuiController<TPresenter>
         where TPresenter : IGuiPresenter
    {
        /// <summary>
        /// Taken from DeviceManager.GetUniqueInstance in Init, so every form shares it. Handlers
        /// are attached in Init and detached after the form has closed.
        /// </summary>
        protected DeviceManager deviceManager;
        /// <summary>
        /// Goes into MPFormInfo through ChildInfo, and OnKeyDown checks it for level 0 when no form
        /// is active.
        /// </summary>
        private int currentLevel;
        /// <summary>
        /// Backing field for IsTopForm, starting as false. The ChildForm setter makes it true
        /// whenever the child is cleared.
        /// </summary>
        protected bool isTopForm;
        /// <summary>
        /// Форма в процессе скрытия, не вызывать events
        /// </summary>
        protected bool isHiding;
        /// <summary>
        /// Only a form with this flag set turns device key-downs into FastKeyDown calls, in
        /// manager_KeyDown.
        /// </summary>
        protected bool isMainForm;
        /// <summary>
        /// When set, FastKeyDown reports the key as handled even if no fast key committed.
        /// </summary>
        protected bool isModal;
        /// <summary>
        /// Set first in the Closed handler. Device message forwarding checks it both before and
        /// after marshaling to the view thread.
        /// </summary>
        protected bool isClosed;
        //Указывает на принудительное закрытие формы
        private bool isNeedClose;
        /// <summary>
        /// Блокировать обработку быстрой клавиши
        /// </summary>
        protected bool blockFastKey;

        #region description
        /// <summary>
        /// Each DeviceManager-category event re-raises the device manager's matching event on the
        /// view thread, and only while this form is top and not closed.
        /// </summary>
        [Description("")]
        [Category("DeviceManager")]
        public event EventHandler<StringMessageEventArgs> KeyBoardMessage;
        [Description("")]
        [Category("DeviceManager")]
        public event EventHandler<StringMessageEventArgs> DiscountMessage;
        [Description("")]
        [Category("DeviceManager")]
        public event EventHandler<StringMessageEventArgs> AutorizationMessage;
        /// <summary>
        /// Fed from the device manager's SumEnterMessage event rather than an event of the same
        /// name.
        /// </summary>
        [Description("")]
        [Category("DeviceManager")]
        public event EventHandler<StringMessageEventArgs> SummaMessage;
        [Description("")]
        [Category("DeviceManager")]
        public event EventHandler<StringMessageEventArgs> ScaleMessage;
        [Description("")]
        [Category("DeviceManager")]
        public event EventHandler<StringMessageEventArgs> ArticleMessage;
        /// <summary>
        /// Raised from the button MouseMove handler, so it repeats while the mouse moves over the
        /// button. It is then passed on to OwnerForm.
        /// </summary>
        [Description("Событие вызывается при перемещении мыши над быстрой клавишей.")]
        [Category("CashDesk")]
        public event EventHandler<FastKeyEventArgs> FastKeyEnter;
        [Description("Событие вызывается при уходе мыши с быстрой клавиши.")]
        [Category("CashDesk")]
        public event EventHandler<FastKeyEventArgs> FastKeyLeave;
        /// <summary>
        /// Handlers claim the key by setting IsCommit, which becomes FastKeyDown's commit result.
        /// </summary>
        [Description("Событие вызывается при нажатии активной быстрой клавиши.")]
        [Category("CashDesk")]
        public event EventHandler<FastKeyPressedEventArgs> FastKeyPressed;
        [Description("Событие вызывается при изменение языка.")]
        [Category("CashDesk")]
        public event EventHandler<InputLanguageChangedEventArgs> AppInputLanguageChanged;
        /// <summary>
        /// Raised when IsTopForm changes to true, unless isHiding is set.
        /// </summary>
        [Description("Событие вызывается при активации формы(т. е. когда форма становится самой верхней).")]
        [Category("CashDesk")]
        public event EventHandler<EventArgs> FormActivated;
        [Description("Событие вызывается при деактивации формы(т. е. когда форма перестаёт быть самой верхней).")]
        [Category("CashDesk")]
        public event EventHandler<EventArgs> FormDeactivated;
        #endregion
        #region Constructors
     
        /// <summary>
        /// The designer layout must exist before InitView reads captionPanel, infoPanel and the
        /// other panels. Init then subscribes to the device manager.
        /// </summary>
        public PCashDeskBaseForm()
            : base()
        {
            InitializeComponent();
            Init();
        }

        #endregion

        /// <summary>
        /// Setting a child makes this form non-top, and setting null makes it top again. That
        /// change goes through IsTopForm's activation logic.
        /// </summary>
        public override BaseView ChildForm
        {
            get
            {
                return childForm;
            }

            set
            {
                childForm = value;
                IsTopForm = (childForm == null);
            }
        }

        /// <summary>
        /// Declared without override, so this version runs only when called through this type.
        /// isNeedClose lets FormClosing accept a UserClosing reason, which it would otherwise
        /// cancel.
        /// </summary>
        public void Close()
        {
            isNeedClose = true;
            base.Close();
        }

        /// <summary>
        /// Walks down the child chain to the deepest form, which reports its own child area.
        /// Example: for A→B→C, calling A returns C's location, size and level.
        /// </summary>
        public override MPFormInfo ChildInfo
        {
            get
            {
                if (this.ChildForm != null)
                {
                    return ChildForm.ChildInfo;
                }
                else
                {
                    return new MPFormInfo(ChildLocation, ChildSize, CurrentLevel, this);
                }
            }
        }

        /// <summary>
        /// Device input reset and activation events fire only when the value really changes. Fast
        /// keys are re-registered on every set, because the temporary keys depend on top status.
        /// </summary>
        public bool IsTopForm
        {
            get { return isTopForm; }
            set
            {
                bool check = isTopForm != value;
                isTopForm = value;
                if (check)
                {
                    deviceManager.ResetInputEvents();
                    if (isTopForm == true)
                    {
                        OnFormActivated();
                    }
                    else
                    {
                        OnFormDeactivated();
                    }
                }
                RegisterFastKeys();
            }
        }

        protected bool fastKeyEnabled = true;

        /// <summary>
        /// Enabling re-registers the fast keys and disabling unregisters them, which disables their
        /// buttons. Either way the value is pushed down the child chain.
        /// </summary>
        public override bool FastKeyEnabled
        {
            get
            {
                return fastKeyEnabled;
            }
            set
            {
                fastKeyEnabled = value;
                if (fastKeyEnabled)
                {
                    RegisterFastKeys();
                }
                else
                {
                    UnRegisterFastKeys();
                }
                if (childForm != null)
                {
                    childForm.FastKeyEnabled = fastKeyEnabled;
                }
            }
        }

        #region Virtual methods

        /// <summary>
        /// Does nothing here; subclasses override it.
        /// </summary>
        public override void ChildHide()
        {
        }

        public override void ChildShow(MPFormInfo info)
        {
        }

        /// <summary>
        /// Hides the child chain before this form. ShowCashDeskForm likewise shows the child before
        /// this form.
        /// </summary>
        public override void HideCashDeskForm()
        {
            if (this.ChildForm != null)
            {
                this.ChildForm.HideCashDeskForm();
            }
            Hide();
        }

        public override void ShowCashDeskForm()
        {
            if (this.ChildForm != null)
            {
                this.ChildForm.ShowCashDeskForm();
            }
            base.Show();
        }

        #endregion
        #region Button

        /// <summary>
        /// The active set that FastKeyDown matches against. RegisterFastKeys rebuilds it from the
        /// permanent keys, adding the temporary keys only while the form is top.
        /// </summary>
        protected ArrayList currentFastKeys = new ArrayList();
        protected ArrayList permanentFastKeys = new ArrayList();
        protected ArrayList temporaryFastKeys = new ArrayList();

        /// <summary>
        /// Maps a FastKey to its button. The Hashtable indexer returns null for keys with no
        /// button, which the register and unregister loops allow for.
        /// </summary>
        protected Hashtable fastButtons = new Hashtable();
        protected BaseView ownerForm;
        protected BaseView childForm;
        protected Panel bottomPanel;
        protected Panel infoPanel;
        protected Panel topPanel;
        protected Panel captionPanel;
        protected Panel topButtonPanel;
        protected Panel rightIndentPanel;
        #endregion

        #region Find FK
        /// <summary>
        /// Returns true when the key counts as handled. When fast keys are disabled it swallows the
        /// key but commits nothing. The child gets first chance, and if it handles the key this
        /// form raises nothing.
        /// </summary>
        public override bool FastKeyDown(object sender, KeyEventArgs e, out bool fastKeyCommited)
        {
            bool retVal = false;
            fastKeyCommited = false;
            if (!FastKeyEnabled)
            {
                return true;
            }
            if (this.ChildForm != null)
            {
                retVal = this.ChildForm.FastKeyDown(sender, e, out fastKeyCommited);
            }
            // KeyData includes modifiers, so only unmodified numpad digits, Add and Subtract match
            // the cases below. They are turned into main-keyboard keys, so NumPad5 matches a fast
            // key defined as D5.
            Keys key = e.KeyData;
            switch (key)
            {
                case Keys.NumPad0: key = Keys.D0;
                    break;
                case Keys.NumPad1: key = Keys.D1;
                    break;
                case Keys.NumPad2: key = Keys.D2;
                    break;
                case Keys.NumPad3: key = Keys.D3;
                    break;
                case Keys.NumPad4: key = Keys.D4;
                    break;
                case Keys.NumPad5: key = Keys.D5;
                    break;
                case Keys.NumPad6: key = Keys.D6;
                    break;
                case Keys.NumPad7: key = Keys.D7;
                    break;
                case Keys.NumPad8: key = Keys.D8;
                    break;
                case Keys.NumPad9: key = Keys.D9;
                    break;
                case Keys.Add: key = Keys.Oemplus;
                    break;
                case Keys.Subtract: key = Keys.OemMinus;
                    break;
            }
            bool retFound = false;
            foreach (FastKey item in currentFastKeys)
            {
                if (item.Key == key)
                {
                    retFound = true;
                    break;
                }
            }
            if (!retVal && retFound)
            {
                // Set before raising FastKeyPressed so the device manager knows a fast key took
                // this key-down. OnKeyDown clears it again before each key.
                deviceManager.FastKeyCommited = true;
                fastKeyCommited = OnFastKeyPressed(key);
            }
            // Keys are swallowed while blockFastKey is set, whether or not a fast key matched.
            if (blockFastKey)//inside event
            {
                return true;
            }
            if (isModal || retVal)
            {
                return true;
            }
            return fastKeyCommited;
        }
        #endregion
        #region Properties
        public override IKeyboardService KeyboardService
        {
            get
            {
                // Null when no controller is attached.
                return (this.Controller == null) ? null : this.Controller.KeyboardService;
            }
        }
        #endregion
        #region Process DeviceManager messages

        /// <summary>
        /// Skipped when another handler has already set AlreadyWorking, or when this form is not
        /// top or is closed. Otherwise the raise is queued through DoOperationTheViewThread. The
        /// five handlers below follow the same pattern.
        /// </summary>
        private void deviceManager_KeyBoardMessage(object sender, StringMessageEventArgs e)
        {
            if (!e.AlreadyWorking && IsTopForm && !isClosed)
            {
                MethodInvoker dlgMessage = new MethodInvoker(delegate()
                {
                    OnKeyBoardMessage(sender, e);
                });
                DoOperationTheViewThread(dlgMessage);
            }
        }

        private void deviceManager_DiscountMessage(object sender, StringMessageEventArgs e)
        {
            if (!e.AlreadyWorking && IsTopForm && !isClosed)
            {
                MethodInvoker dlgMessage = new MethodInvoker(delegate()
                {
                    OnDiscountMessage(sender, e);
                });
                DoOperationTheViewThread(dlgMessage);
            }
        }

        private void deviceManager_AutorizationMessage(object sender, StringMessageEventArgs e)
        {
            if (!e.AlreadyWorking && IsTopForm && !isClosed)
            {
                MethodInvoker dlgMessage = new MethodInvoker(delegate()
                {
                    OnAutorizationMessage(sender, e);
                });
                DoOperationTheViewThread(dlgMessage);
            }
        }

        /// <summary>
        /// Handles SumEnterMessage from the device manager and re-raises it as SummaMessage.
        /// </summary>
        private void deviceManager_SummaMessage(object sender, StringMessageEventArgs e)
        {
            if (!e.AlreadyWorking && IsTopForm && !isClosed)
            {
                MethodInvoker dlgMessage = new MethodInvoker(delegate()
                {
                    OnSummaMessage(sender, e);
                });
                DoOperationTheViewThread(dlgMessage);
            }
        }

        private void deviceManager_ScaleMessage(object sender, StringMessageEventArgs e)
        {
            if (!e.AlreadyWorking && IsTopForm && !isClosed)
            {
                MethodInvoker dlgMessage = new MethodInvoker(delegate()
                {
                    OnScaleMessage(sender, e);
                });
                DoOperationTheViewThread(dlgMessage);
            }
        }

        private void deviceManager_ArticleMessage(object sender, StringMessageEventArgs e)
        {
            if (!e.AlreadyWorking && IsTopForm && !isClosed)
            {
                MethodInvoker dlgMessage = new MethodInvoker(delegate()
                {
                    OnArticleMessage(sender, e);
                });
                DoOperationTheViewThread(dlgMessage);
            }
        }

        #endregion

        /// <summary>
        /// Cancels user-reason closes unless they come through this class's Close. ControlBox is
        /// false, so the form shows no close button.
        /// </summary>
        private void CashDeskBaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = e.CloseReason == CloseReason.UserClosing && !isNeedClose;
        }

        /// <summary>
        /// Every form subscribes, but only the main form acts, and it reaches child forms through
        /// FastKeyDown's recursion. The commit result is written back into the device manager's
        /// event args.
        /// </summary>
        private void manager_KeyDown(object sender, KeyDownEventArgs e)
        {
            if (isMainForm)
            {
                bool b = false;
                FastKeyDown(sender, e, out b);
                e.FastKeyCommited = b;
            }
        }

        /// <summary>
        /// Buttons whose Tag is not a FastKey are ignored. InitFastButton sets Tag for every button
        /// it wires.
        /// </summary>
        private void button_MouseLeave(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }
            FastKey key = button.Tag as FastKey;
            if (key == null)
            {
                return;
            }
            OnFastKeyLeave(this, key);
        }

        private void button_MouseMove(object sender, MouseEventArgs e)
        {
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }
            FastKey key = button.Tag as FastKey;
            if (key == null)
            {
                return;
            }
            OnFastKeyEnter(this, key);
        }

        /// <summary>
        /// Bubbles up the owner chain through OnAppInputLanguageChanged.
        /// </summary>
        private void CashDeskBaseForm_InputLanguageChanged(object sender, InputLanguageChangedEventArgs e)
        {
            OnAppInputLanguageChanged(e);
        }

        /// <summary>
        /// Заменил на асинхронный метод. Как только объект, его генератор(deviceManager)  умрёт...Выкидывает эксепшн.
        /// Завсёгда возникает при событии закрытия формы.
        /// </summary>
        private void CashDeskBaseForm_Closed(object sender, EventArgs e)
        {
            // Set before anything else so device messages already queued are dropped by the On*
            // checks.
            isClosed = true;
            deviceManager.ResetInputEvents();
            // Detaches the handlers through the delegate's BeginInvoke instead of inline. Until
            // they are removed, isClosed keeps messages from being raised.
            MethodInvoker dlgRemoveEvents = new MethodInvoker(delegate()
            {
                deviceManager.KeyDown -= manager_KeyDown;
                deviceManager.AutorizationMessage -= deviceManager_AutorizationMessage;
                deviceManager.DiscountMessage -= deviceManager_DiscountMessage;
                deviceManager.KeyBoardMessage -= deviceManager_KeyBoardMessage;
                deviceManager.SumEnterMessage -= deviceManager_SummaMessage;
                deviceManager.ScaleMessage -= deviceManager_ScaleMessage;
                deviceManager.ArticleMessage -= deviceManager_ArticleMessage;
            });
            dlgRemoveEvents.BeginInvoke(null, null);
        }
        #region Init
        private void Init()
        {
            // Every form registers on the same shared instance, so each one must unsubscribe after
            // closing.
            deviceManager = DeviceManager.GetUniqueInstance();
            this.Closed += new EventHandler(CashDeskBaseForm_Closed);
            deviceManager.KeyDown += manager_KeyDown;
            deviceManager.AutorizationMessage += deviceManager_AutorizationMessage;
            deviceManager.DiscountMessage += deviceManager_DiscountMessage;
            deviceManager.KeyBoardMessage += deviceManager_KeyBoardMessage;
            deviceManager.SumEnterMessage += deviceManager_SummaMessage;
            deviceManager.ScaleMessage += deviceManager_ScaleMessage;
            deviceManager.ArticleMessage += deviceManager_ArticleMessage;
            this.InputLanguageChanged += new InputLanguageChangedEventHandler(CashDeskBaseForm_InputLanguageChanged);
            this.FormClosing += new FormClosingEventHandler(CashDeskBaseForm_FormClosing);
            // KeyPreview lets the form's OnKeyDown see keys before its child controls do.
            this.KeyPreview = true;
            this.ControlBox = false;
        }

        /// <summary>
        /// With no profile, the designer colours and layout stay as they are. The caption font
        /// colour is applied after the whole form's, so the caption keeps its own colour.
        /// </summary>
        protected override void InitView()
        {
            base.InitView();
            if (Profile == null)
            {
                return;
            }
            captionPanel.BackColor = Profile.Colors[UserColors.CaptionBackground];
            this.BackColor = Profile.Colors[UserColors.Background];
            SetColtrolFontColor(this, Profile.Colors[UserColors.Font]);
            SetColtrolFontColor(captionPanel, Profile.Colors[UserColors.CaptionFont]);
            // The switch-button panel is hidden when the profile parameter asks for it.
            topButtonPanel.Visible = !Profile.Parameters[CashPvg.PART_USEREXINTERFACE_DONOTSHOWSWITCHBUTTON];
            if (Profile.Parameters[CashPvg.PART_USEREXINTERFACE_USERINTERFACECORRECTION])
            {
                // Applies only when interface correction is on. A missing value defaults to 64 px.
                // Otherwise the designer width of 0 stays.
                rightIndentPanel.Width = (Profile.Parameters.GetIntParameter(CashPvg.PART_USEREXINTERFACE_RIGHTINDENT).HasValue)
                    ? (Profile.Parameters.GetIntParameter(CashPvg.PART_USEREXINTERFACE_RIGHTINDENT).Value) : 64;
            }
        }

        /// <summary>
        /// Target for bubbling fast-key hover and input-language events up the chain.
        /// </summary>
        protected BaseView OwnerForm
        {
            get { return ownerForm; }
            set
            {
                ownerForm = value;
            }
        }
        #endregion

        /// <summary>
        /// Adds the key to a list but does not activate it; RegisterFastKeys must run afterwards.
        /// The map keeps only the first button for a key, so later buttons get Tag and handlers but
        /// are not enabled or disabled by registration.
        /// </summary>
        public override void InitFastButton(FlatButton button, FastKeys fastKey, bool permanent, bool resize, bool addDescription, bool addShortDescription)
        {
            FastKey key = Profile.FastKeys[fastKey];
            if (!fastButtons.ContainsKey(key))
            {
                fastButtons.Add(key, button);
            }
            button.Text = "";
            if (addShortDescription)
            {
                button.Text = key.ShortDescription;
            }
            button.Tag = key;
            // Removing before adding keeps repeated calls on the same button from stacking
            // duplicate handlers.
            button.MouseLeave -= new EventHandler(button_MouseLeave);
            button.MouseMove -= new MouseEventHandler(button_MouseMove);
            button.MouseLeave += new EventHandler(button_MouseLeave);
            button.MouseMove += new MouseEventHandler(button_MouseMove);
            // With both flags set the text becomes "Short - Description". With only addDescription
            // set it is just the description.
            if (addDescription && addShortDescription)
            {
                button.Text += " - ";
            }
            if (addDescription)
            {
                button.Text += key.Description;
            }
            if (resize)
            {
                // Width is height plus text width plus 6. Example: height 30 and text 50 px give
                // 86, plus the correction distance (default 20), making 106.
                Graphics gr = button.CreateGraphics();
                Size buttonSize = gr.MeasureString(button.Text, button.Font).ToSize();
                button.Width = button.Height + buttonSize.Width + 6;
                if (Profile.Parameters[CashPvg.PART_USEREXINTERFACE_USERINTERFACECORRECTION])
                {
                    button.Width += (Profile.Parameters.GetIntParameter(CashPvg.PART_USEREXINTERFACE_DISTANCE).HasValue)
                        ? (Profile.Parameters.GetIntParameter(CashPvg.PART_USEREXINTERFACE_DISTANCE).Value) : 20;
                }
                gr.Dispose();
            }

            if (permanent)
            {
                if (!permanentFastKeys.Contains(key))
                {
                    permanentFastKeys.Add(key);
                }
            }
            else
            {
                if (!temporaryFastKeys.Contains(key))
                {
                    temporaryFastKeys.Add(key);
                }
            }
        }

        /// <summary>
        /// Registers a key with no button, so FastKeyDown can match it but no button is enabled or
        /// disabled.
        /// </summary>
        public override void InitFastButton(FastKeys fastKey, bool permanent)
        {
            FastKey key = Profile.FastKeys[fastKey];
            if (permanent)
            {
                if (!permanentFastKeys.Contains(key))
                {
                    permanentFastKeys.Add(key);
                }
            }
            else
            {
                if (!temporaryFastKeys.Contains(key))
                {
                    temporaryFastKeys.Add(key);
                }
            }
        }

        public override void InitFastButton(FlatButton button, FastKeys fastKey, bool permanent)
        {
            // Defaults: resize to fit and show the short description only.
            InitFastButton(button, fastKey, permanent, true, false, true);
        }

        /// <summary>
        /// Only empties the source lists. currentFastKeys, the profile's current set and the
        /// buttons are untouched until RegisterFastKeys runs.
        /// </summary>
        protected void ClearFastKeys()
        {
            permanentFastKeys.Clear();
            temporaryFastKeys.Clear();
        }

        /// <summary>
        /// Unregisters the previous active set first, so the profile's current keys and button
        /// states match the new set. Keys no longer active keep their buttons disabled.
        /// </summary>
        protected void RegisterFastKeys()
        {
            UnRegisterFastKeys();

            currentFastKeys.Clear();
            currentFastKeys.AddRange(permanentFastKeys);
            if (IsTopForm)
            {
                currentFastKeys.AddRange(temporaryFastKeys);
            }
            foreach (FastKey key in currentFastKeys)
            {
                this.Profile.FastKeys.AddCurrentFastKey(key.FastKeyValue);
                FlatButton button = (FlatButton)fastButtons[key];
                if (button != null)
                {
                    button.Enabled = true;
                }
            }
        }

        protected void UnRegisterFastKeys()
        {
            foreach (FastKey key in currentFastKeys)
            {
                this.Profile.FastKeys.RemoveCurrentFastKey(key.FastKeyValue);
                FlatButton button = (FlatButton)fastButtons[key];
                if (button != null)
                {
                    button.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Removes the key from the profile's current set, both lists and the button map.
        /// currentFastKeys still holds it, so FastKeyDown can match it until the next
        /// RegisterFastKeys.
        /// </summary>
        protected void ClearFastKey(FastKeys fastKey)
        {
            FastKey key = Profile.FastKeys[fastKey];
            this.Profile.FastKeys.RemoveCurrentFastKey(key.FastKeyValue);
            if (permanentFastKeys.Contains(key))
            {
                permanentFastKeys.Remove(key);
            }
            if (temporaryFastKeys.Contains(key))
            {
                temporaryFastKeys.Remove(key);
            }
            if (fastButtons.ContainsKey(key))
            {
                fastButtons.Remove(key);
            }
        }

        #region Process============================
        /// <summary>
        /// With the designer size 528×336, the child area is 528×(336−40−33−2)=261. The 2 covers
        /// the 1 px top and bottom border panels.
        /// </summary>
        protected virtual Size ChildSize
        {
            get
            {
                return new Size(this.Width, this.Height - infoPanel.Height - captionPanel.Height - 2);
            }
        }

        /// <summary>
        /// X is always 0, and Y sits below the caption and its 1 px line. Example: a form at Y 100
        /// gives 100+33+1=134.
        /// </summary>
        protected virtual Point ChildLocation
        {
            get
            {
                return new Point(0, this.Location.Y + captionPanel.Height + 1);
            }
        }

        /// <summary>
        /// Recursive, so nested controls also get the colour.
        /// </summary>
        protected void SetColtrolFontColor(Control control, Color color)
        {
            control.ForeColor = color;
            foreach (Control cntrl in control.Controls)
            {
                SetColtrolFontColor(cntrl, color);
            }
        }

        /// <summary>
        /// Passes keys to the device manager only for the active form, for level 0 when no form is
        /// active, or for the top form. FastKeyCommited is cleared first so the previous key's flag
        /// does not carry over. base is not called.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Form.ActiveForm == this || ((Form.ActiveForm == null) && this.CurrentLevel == 0) || IsTopForm)
            {
                deviceManager.FastKeyCommited = false;
                deviceManager.OnFormKeyDown(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Every key press goes to the device manager, whatever the form's top status.
            deviceManager.OnKeyPress(e.KeyChar);
        }


        protected int CurrentLevel
        {
            get
            {
                return currentLevel;
            }
            set
            {
                currentLevel = value;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Events============================
        #region Events Invokes==========================
        /// <summary>
        /// isClosed is checked again because the queued call may run after the form has closed. The
        /// other On*Message methods do the same.
        /// </summary>
        private void OnKeyBoardMessage(object sender, StringMessageEventArgs e)
        {
            if (KeyBoardMessage != null && !isClosed)
            {
                KeyBoardMessage(sender, e);
            }
        }

        private void OnDiscountMessage(object sender, StringMessageEventArgs e)
        {
            if (DiscountMessage != null && !isClosed)
            {
                DiscountMessage(sender, e);
            }
        }

        private void OnAutorizationMessage(object sender, StringMessageEventArgs e)
        {
            if (AutorizationMessage != null && !isClosed)
            {
                AutorizationMessage(sender, e);
            }
        }

        private void OnSummaMessage(object sender, StringMessageEventArgs e)
        {
            if (SummaMessage != null && !isClosed)
            {
                SummaMessage(sender, e);
            }
        }

        private void OnScaleMessage(object sender, StringMessageEventArgs e)
        {
            if (ScaleMessage != null && !isClosed)
            {
                ScaleMessage(sender, e);
            }
        }

        private void OnArticleMessage(object sender, StringMessageEventArgs e)
        {
            if (ArticleMessage != null && !isClosed)
            {
                ArticleMessage(sender, e);
            }
        }

        /// <summary>
        /// Raises locally, then bubbles to the owner with the same sender, so every level sees
        /// which form the hovered button belongs to.
        /// </summary>
        public override void OnFastKeyEnter(object sender, FastKey key)
        {
            FastKeyEventArgs e = new FastKeyEventArgs(key);
            if (FastKeyEnter != null)
            {
                FastKeyEnter(sender, e);
            }
            if (this.OwnerForm != null)
            {
                OwnerForm.OnFastKeyEnter(sender, key);
            }
        }

        public override void OnFastKeyLeave(object sender, FastKey key)
        {
            FastKeyEventArgs e = new FastKeyEventArgs(key);
            if (FastKeyLeave != null)
            {
                FastKeyLeave(sender, e);
            }
            if (this.OwnerForm != null)
            {
                OwnerForm.OnFastKeyLeave(sender, key);
            }
        }

        /// <summary>
        /// Without subscribers, or once closed, it returns the value FastKeyPressedEventArgs starts
        /// with.
        /// </summary>
        protected virtual bool OnFastKeyPressed(Keys key)
        {
            FastKeyPressedEventArgs e = new FastKeyPressedEventArgs(key);
            if (FastKeyPressed != null && !isClosed)
            {
                FastKeyPressed(this, e);
            }
            return e.IsCommit;
        }

        /// <summary>
        /// Raises locally, then passes the same args up the owner chain.
        /// </summary>
        public override void OnAppInputLanguageChanged(InputLanguageChangedEventArgs e)
        {
            if (AppInputLanguageChanged != null)
            {
                AppInputLanguageChanged(this, e);
            }
            if (this.OwnerForm != null)
            {
                OwnerForm.OnAppInputLanguageChanged(e);
            }
        }

        /// <summary>
        /// Suppressed while hiding. Deactivation has no such check.
        /// </summary>
        protected virtual void OnFormActivated()
        {
            if (!isHiding && FormActivated != null)
            {
                FormActivated(this, EventArgs.Empty);
            }
        }

        protected virtual void OnFormDeactivated()
        {
            if (FormDeactivated != null)
            {
                FormDeactivated(this, EventArgs.Empty);
            }
        }


        #endregion
        #endregion
    }
}
