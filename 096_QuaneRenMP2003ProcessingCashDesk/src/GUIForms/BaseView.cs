/*
 * Supplies the base form for cash-desk windows and its event arguments. BaseView declares the
 * overridable hooks for child forms, fast keys and the keyboard service, with empty defaults. It
 * calls InitView on load and runs delegates on the form's thread. PCashDeskView adds a controller
 * and takes the profile from it when one is set. MPFormInfo tells a child form where to appear and
 * which form owns it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms
{
    /// <summary>
    /// Место и уровень, на которых показывается дочерняя форма, и её владелец.
    /// </summary>
    public class MPFormInfo
    {
        /// <summary>
        /// All four values are fixed at construction and are read-only afterwards.
        /// </summary>
        private Point childLocation;
        private Size childSize;
        private int level;
        private BaseView owner;

        public MPFormInfo(Point childLocation, Size childSize, int level, BaseView owner)
        {
            this.childLocation = childLocation;
            this.childSize = childSize;
            this.level = level;
            this.owner = owner;
        }

        public Point ChildLocation
        {
            get { return childLocation; }
        }

        public Size ChildSize
        {
            get { return childSize; }
        }

        public int Level
        {
            get { return level; }
        }

        public BaseView Owner
        {
            get { return owner; }
        }
    }

    /// <summary>
    /// Быстрая клавиша, над кнопкой которой находится мышь.
    /// </summary>
    public class FastKeyEventArgs : EventArgs
    {
        private FastKey key;

        public FastKeyEventArgs(FastKey key)
        {
            this.key = key;
        }

        public FastKey Key
        {
            get { return key; }
        }
    }

    /// <summary>
    /// Нажатая быстрая клавиша; подписчик, обработавший её, ставит IsCommit.
    /// </summary>
    public class FastKeyPressedEventArgs : EventArgs
    {
        private Keys key;
        private bool isCommit;

        public FastKeyPressedEventArgs(Keys key)
        {
            this.key = key;
        }

        public Keys Key
        {
            get { return key; }
        }

        /// <summary>
        /// Starts false. A subscriber that handles the key sets it, as MenuPanel.OnFastKeyPressed
        /// does.
        /// </summary>
        public bool IsCommit
        {
            get { return isCommit; }
            set { isCommit = value; }
        }
    }

    /// <summary>
    /// Форма кассы: цепочка дочерних форм, быстрые клавиши, работа в потоке формы.
    /// </summary>
    public class BaseView : Form
    {
        public BaseView()
        {
        }

        /// <summary>
        /// Дочерняя форма, показанная поверх этой.
        /// </summary>
        public virtual BaseView ChildForm
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// Где показывать новую дочернюю форму.
        /// </summary>
        public virtual MPFormInfo ChildInfo
        {
            // By default a child form covers this form's whole client area from its top-left
            // corner, at level 0, with this form as owner.
            get { return new MPFormInfo(new Point(0, 0), ClientSize, 0, this); }
        }

        public virtual bool FastKeyEnabled
        {
            get { return true; }
            set { }
        }

        public virtual IKeyboardService KeyboardService
        {
            get { return null; }
        }

        /// <summary>
        /// Профиль кассы, по которому красится форма.
        /// </summary>
        public virtual PCashProfile Profile
        {
            get { return PCashProfile.UniqueInstance; }
        }

        public virtual void ChildShow(MPFormInfo info)
        {
        }

        public virtual void ChildHide()
        {
        }

        public virtual void HideCashDeskForm()
        {
            Hide();
        }

        public virtual void ShowCashDeskForm()
        {
            Show();
        }

        /// <summary>
        /// The base form handles no fast keys: it returns false and reports no commit.
        /// </summary>
        public virtual bool FastKeyDown(object sender, KeyEventArgs e, out bool fastKeyCommited)
        {
            fastKeyCommited = false;
            return false;
        }

        public virtual void InitFastButton(FlatButton button, FastKeys fastKey, bool permanent, bool resize, bool addDescription, bool addShortDescription)
        {
        }

        public virtual void InitFastButton(FastKeys fastKey, bool permanent)
        {
        }

        public virtual void InitFastButton(FlatButton button, FastKeys fastKey, bool permanent)
        {
        }

        public virtual void OnFastKeyEnter(object sender, FastKey key)
        {
        }

        public virtual void OnFastKeyLeave(object sender, FastKey key)
        {
        }

        public virtual void OnAppInputLanguageChanged(InputLanguageChangedEventArgs e)
        {
        }

        /// <summary>
        /// Настройка формы по профилю; вызывается при загрузке формы.
        /// </summary>
        protected virtual void InitView()
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            // InitView runs before base.OnLoad, so Load event handlers already see the form set up
            // from the profile.
            InitView();
            base.OnLoad(e);
        }

        /// <summary>
        /// Выполняет method в потоке формы (синхронно).
        /// </summary>
        public void DoOperationTheViewThread(MethodInvoker method)
        {
            // Invoke blocks the calling thread until the form's thread has run the method. On the
            // form's own thread the method is simply called directly.
            if (InvokeRequired)
                Invoke(method);
            else
                method();
        }
    }

    /// <summary>
    /// Форма кассы, связанная с контроллером.
    /// </summary>
    public class PCashDeskView<TController, TPresenter> : BaseView
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        private TController controller;

        public PCashDeskView()
        {
        }

        public TController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        public override PCashProfile Profile
        {
            // Until a controller is assigned, the shared profile instance is used. After that, the
            // controller's profile is used instead.
            get { return (controller == null) ? PCashProfile.UniqueInstance : controller.Profile; }
        }
    }
}
