/*
 * Connects MainFormController to MainFormView: it runs the startup splash, fills the main window
 * and keeps its work-day status current. The splash methods pump messages with
 * Application.DoEvents so each change is painted while the caller keeps the UI thread busy.
 * InitMainForm sets the caption and command buttons, subscribes to cashier changes and starts a
 * one-second status timer. Show rebuilds the section list and cashier text each time it runs, and
 * Exit stops the timer and closes the splash and the main window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm
{
    /// <summary>
    /// Главная форма кассы для MainFormController: заставка запуска, разделы профиля, команды кассы, кассир и
    /// состояние рабочего дня (раз в секунду).
    /// </summary>
    public class MainFormPresenter : Presenter<MainFormController, IMainFormPresenter>, IMainFormPresenter
    {
        private SplashForm splash;
        private System.Windows.Forms.Timer statusTimer;

        public MainFormPresenter(MainFormView mainForm, MainFormController controller)
            : base(mainForm, controller)
        {
        }

        #region Заставка

        public void ShowSplash()
        {
            // A disposed splash is replaced, so ShowSplash still works after the old splash has
            // been closed.
            if (splash == null || splash.IsDisposed)
            {
                splash = new SplashForm();
            }
            splash.Show();
            Application.DoEvents();
        }

        public void HideSplash()
        {
            if (splash != null && !splash.IsDisposed)
            {
                splash.Hide();
                Application.DoEvents();
            }
        }

        public void SetSplashText(string text)
        {
            if (splash != null && !splash.IsDisposed)
            {
                splash.Message = text;
                Application.DoEvents();
            }
        }

        public char GetSplashPressedChar(string text, int timeout)
        {
            // Returns '\0' without waiting when there is no visible splash to read a key from.
            if (splash == null || splash.IsDisposed || !splash.Visible)
            {
                return '\0';
            }
            // Clears any earlier key so only a key pressed during this wait is returned.
            splash.PressedChar = '\0';
            splash.Message = text;
            splash.Activate();
            // Polls every 20 ms while pumping messages, until a non-zero PressedChar appears or
            // the timeout passes. With 3000 ms that is about 150 rounds, and '\0' means no key
            // arrived in time.
            DateTime end = DateTime.Now.AddMilliseconds(timeout);
            while (DateTime.Now < end && splash.PressedChar == '\0')
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return splash.PressedChar;
        }

        #endregion

        /// <summary>
        /// Заголовок, команды кассы, кассир и состояние рабочего дня; разделы строятся при показе формы.
        /// </summary>
        public void InitMainForm()
        {
            MainForm.Caption = CultureStrings.MainFormCaption + " - " + Profile.ProfileName;

            MainForm.AddCommand(CultureStrings.Menu, delegate { Controller.ShowExtendedMenu(); });
            MainForm.AddCommand(CultureStrings.Reports, delegate { Controller.ShowExtReport(); });
            MainForm.AddCommand(CultureStrings.Calculator, delegate { Controller.ShowCashCalculator(); });
            MainForm.AddCommand(CultureStrings.Help, delegate { Controller.ShowHelpForm(); });
            MainForm.AddCommand(CultureStrings.Exit, delegate { Controller.ShowExitForm(); });

            Controller.CashierChanged += new EventHandler<CashierChangedEventArgs>(Controller_CashierChanged);
            statusTimer = new System.Windows.Forms.Timer();
            statusTimer.Interval = 1000;
            statusTimer.Tick += new EventHandler(statusTimer_Tick);
            statusTimer.Start();
            // One immediate update shows the status before the first tick, 1000 ms later.
            UpdateWorkDayStatus();
        }

        /// <summary>
        /// Показывает главную форму с разделами профиля для сессии вошедшего кассира (после входа и после
        /// блокировки разделы строятся заново); раздел без своего окна пропускается и пишется в журнал.
        /// </summary>
        public void Show()
        {
            List<IGuiController> sections = new List<IGuiController>();
            foreach (IGuiController section in Controller.MenuControllers)
            {
                try
                {
                    // The getter is read only as a test. A section whose ControllerInfo throws is
                    // logged and left out, while the rest are still shown.
                    ControllerInfo info = section.ControllerInfo;
                    sections.Add(section);
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                }
            }
            MainForm.Sections = sections.ToArray();

            PCashSession session = SessionManager.Instance.CurrentSession;
            // Without a session or a cashier, the cashier text keeps its previous value.
            if (session != null && session.Cashier != null)
            {
                MainForm.CashierText = CultureStrings.Cashier + " " + session.Cashier.CashierName;
            }
            MainForm.DoOperationTheViewThread(new MethodInvoker(delegate
            {
                MainForm.Show();
                MainForm.Activate();
            }));
            // Raised for ViewShowed subscribers once the show call has returned.
            OnViewShowed();
        }

        public void ShowModal()
        {
            Show();
        }

        public void Hide()
        {
            MainForm.DoOperationTheViewThread(new MethodInvoker(() => MainForm.Hide()));
        }

        public void ShowCursor()
        {
            // Cursor.Show and Cursor.Hide adjust a display counter, so each HideCursor needs a
            // matching ShowCursor before the cursor reappears.
            Cursor.Show();
        }

        public void HideCursor()
        {
            Cursor.Hide();
        }

        /// <summary>
        /// Закрывает главную форму: цикл сообщений программы кончается, Main перезапускает её по
        /// LocalCompManagment.RestartApplication.
        /// </summary>
        public void Exit(bool shotDownComp)
        {
            if (statusTimer != null)
            {
                // Stopped first so no tick reads the controller while the window is closing.
                statusTimer.Stop();
            }
            if (splash != null && !splash.IsDisposed)
            {
                splash.Close();
            }
            MainForm.DoOperationTheViewThread(new MethodInvoker(() => MainForm.Close()));
            if (shotDownComp)
            {
                // Shutdown runs only when shotDownComp is true, after the close has been
                // requested.
                LocalCompManagment.Shutdown();
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.MainFormCaption;
                info.Description = CultureStrings.MainFormCaption;
                return info;
            }
        }

        public event EventHandler ViewShowed;

        protected virtual void OnViewShowed()
        {
            if (ViewShowed != null)
            {
                ViewShowed(this, EventArgs.Empty);
            }
        }

        private void UpdateWorkDayStatus()
        {
            // Цвета задаёт чтение WorkDayStatusString, поэтому строка читается первой.
            string text = Controller.WorkDayStatusString;
            MainForm.SetWorkDayStatus(text, Controller.WorkDayStatusStringColor, Controller.WorkDayStatusStringBackColor);
        }

        private void statusTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                UpdateWorkDayStatus();
            }
            catch (Exception ex)
            {
                // A failing status read stops the timer for good, so the error is logged once
                // instead of every second and the last shown status stays.
                statusTimer.Stop();
                Log.Write(ex, this);
            }
        }

        private void Controller_CashierChanged(object sender, CashierChangedEventArgs e)
        {
            // Uses the name carried by the event rather than the session, so the label follows
            // cashier changes between shows.
            MainForm.CashierText = CultureStrings.Cashier + " " + e.CashierName;
        }
    }
}
