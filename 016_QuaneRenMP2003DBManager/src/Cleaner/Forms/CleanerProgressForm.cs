/*
 * Shows a borderless progress window for a database cleaning run performed by a DBCleaner, and
 * passes that cleaner's finish, error and abort outcomes on to its own subscribers. The
 * constructor subscribes to six cleaner events. Message and progress events first record their
 * values in the infoData snapshot. They touch controls only while the form is visible, using
 * Invoke to reach the UI thread when needed. When the form becomes visible, the VisibleChanged
 * handler replays the snapshot, so the bar and label catch up on anything reported while the form
 * was hidden. Callers start a run with Execute and display the window with Show. They must call
 * Exit to detach from the cleaner and really close the form, because a user close is cancelled.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneRen.MP2003.DBManager;
using QuaneRen.MP2003.DataProviders;
using System.Threading;

namespace QuaneRen.MP2003.DBManager.Cleaner.Forms
{
	public class CleanerProgressForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
        /// <summary>
        /// Cleaner whose events drive this form; it is set once in the constructor and never
        /// replaced, so Unregister detaches from the same instance it subscribed to.
        /// </summary>
        private DBCleaner dbCleaner = null;
        /// <summary>
        /// Set when the cleaner reports an error and cleared by Execute, so HadError describes only
        /// the latest run.
        /// </summary>
        private bool hadError = false;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label ctlMessage;
        private System.Windows.Forms.Button btnAbort;
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// Set by the abort paths and cleared by Execute; read through the Terminated property.
        /// </summary>
        private bool isTerminated = false;

        /// <summary>
        /// Snapshot of the last reported message and progress state, kept so a hidden form can be
        /// brought up to date when it is shown again.
        /// </summary>
        private struct InfoData
        {
            public string infoMsg;
            public int step;
            public int maxValue;
            public int value;
            public bool showProgressBar;
            public InfoData(string infoMsg, int step, int maxValue, int value, bool showProgressBar)
            {
                this.infoMsg = infoMsg;
                this.step = step;
                this.maxValue = maxValue;
                this.value = value;
                this.showProgressBar = showProgressBar;
            }
        }
        private InfoData infoData;

        public event CleaningFinishedEventHandler CleaningFinished;
        public event CleaningErrorEventHandler CleaningError;
        public event CleaningAbortedEventHandler CleaningAborted;

		public CleanerProgressForm( DBCleaner dbCleaner )
		{
		    //
		    // Required for Windows Form Designer support
		    //
		    InitializeComponent();

            this.dbCleaner = dbCleaner;
            // Starting snapshot is no message text, step 1, maximum 1, value 0 and a visible bar;
            // a form shown before any event arrives replays exactly these values.
            infoData = new InfoData("", 1, 1, 0, true);

            // The cleaner holds references to this form's handlers until Unregister removes them,
            // which only happens through Exit.
            dbCleaner.BaseCleaningFinished  += new BaseCleaningFinishedEventHandler( this.OnBaseCleaningFinished );
            dbCleaner.ErrorBaseCleaning     += new ErrorBaseCleaningEventHandler( this.OnBaseCleaningError );
            dbCleaner.InfoBaseCleaning      += new InfoBaseCleaningEventHandler( this.OnBaseCleaningInfo );

            dbCleaner.InitProgress          += new QuaneRen.MP2003.DBManager.Cleaner.InitProgressEventHandler(this.OnInitProgress);
            dbCleaner.StepProgress          += new QuaneRen.MP2003.DBManager.Cleaner.StepProgressEventHandler(this.OnStepProgress);
            dbCleaner.ShowProgress          += new QuaneRen.MP2003.DBManager.Cleaner.ShowProgressEventHandler(this.OnShowProgress);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CleanerProgressForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ctlMessage = new System.Windows.Forms.Label();
            this.btnAbort = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.progressBar);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.ctlMessage);
            this.panel1.Controls.Add(this.btnAbort);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(367, 117);
            this.panel1.TabIndex = 0;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(3, 64);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(359, 15);
            this.progressBar.Step = 1;
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 7;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(3, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // ctlMessage
            // 
            this.ctlMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ctlMessage.Location = new System.Drawing.Point(51, 10);
            this.ctlMessage.Name = "ctlMessage";
            this.ctlMessage.Size = new System.Drawing.Size(303, 32);
            this.ctlMessage.TabIndex = 5;
            this.ctlMessage.Text = "Видаляються застарілі записи...";
            this.ctlMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAbort
            // 
            this.btnAbort.Location = new System.Drawing.Point(145, 89);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.Size = new System.Drawing.Size(75, 23);
            this.btnAbort.TabIndex = 4;
            this.btnAbort.Text = "Зупинити";
            this.btnAbort.Click += new System.EventHandler(this.btnAbort_Click);
            // 
            // CleanerProgressForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(367, 117);
            this.ControlBox = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CleanerProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Видалення застарілих записів...";
            this.VisibleChanged += new System.EventHandler(this.CleanerProgressForm_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CleanerProgressForm_FormClosing);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        private void btnAbort_Click(object sender, System.EventArgs e) 
        {
            // Выполняется синхронно
            dbCleaner.AsyncStop();
            // Polls every 100 ms while the worker finishes. Application.DoEvents keeps pumping
            // messages, so the window repaints and any Invoke calls made by the cleaner handlers
            // on the worker thread can complete instead of waiting on a blocked UI thread.
            while (dbCleaner.IsRunning) 
            {
                isTerminated = true;
                btnAbort.Visible = false;
                Application.DoEvents();
                Thread.Sleep(100);
            }

            // Hidden before CleaningAborted is raised, so subscribers find the window already
            // gone.
            this.Hide();

            SendCleaningAbortedMsg();
        }

        private void Unregister()
        {
            // Removing freshly created delegates works because delegate equality compares target
            // and method, so each line detaches the matching handler added in the constructor.
            dbCleaner.BaseCleaningFinished -= new BaseCleaningFinishedEventHandler( this.OnBaseCleaningFinished );
            dbCleaner.ErrorBaseCleaning -= new ErrorBaseCleaningEventHandler( this.OnBaseCleaningError );
            dbCleaner.InfoBaseCleaning -= new InfoBaseCleaningEventHandler( this.OnBaseCleaningInfo );

            dbCleaner.InitProgress -= new QuaneRen.MP2003.DBManager.Cleaner.InitProgressEventHandler( this.OnInitProgress );
            dbCleaner.StepProgress -= new QuaneRen.MP2003.DBManager.Cleaner.StepProgressEventHandler( this.OnStepProgress );
            dbCleaner.ShowProgress -= new QuaneRen.MP2003.DBManager.Cleaner.ShowProgressEventHandler( this.OnShowProgress );
        }

        private void SendCleaningAbortedMsg()
        {
            if ( CleaningAborted != null )
                CleaningAborted( this, EventArgs.Empty );
        }

        delegate void InfoEventHandler( string info );
        /// <summary>
        /// Окончание процесса очистки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnBaseCleaningFinished( object sender, EventArgs args )
        {
            // Runs on whatever thread raised the cleaner event. Hide goes through Invoke so the
            // form changes on its own UI thread, and CleaningFinished is then raised on the
            // calling thread.
            if ( this.Visible )
            {
                MethodInvoker hideForm = new MethodInvoker( this.Hide );
                this.Invoke( hideForm );
            }

            if ( CleaningFinished != null ) 
                CleaningFinished( this, args );
        }
        /// <summary>
        /// Произошла ошибка
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnBaseCleaningError( object sender, CleanerErrorEventArgs args )
        {
            // Recorded before subscribers are told, so a CleaningError handler that reads HadError
            // sees true.
            hadError = true;
            if ( this.Visible )
            {
                MethodInvoker hideForm = new MethodInvoker( this.Hide );
                this.Invoke( hideForm );
            }

            if ( CleaningError != null ) 
                CleaningError( this, args );
        }

        /// <summary>
        /// Выводится очередное информационное сообщение
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnBaseCleaningInfo( object sender, CleanerInfoEventArgs args  )
        {
            // The message is stored even while the form is hidden, so VisibleChanged can show it
            // later.
            infoData.infoMsg = args.InfoMsg;
            if ( !this.Visible )
                return;
            InfoEventHandler ev = new InfoEventHandler( OnBaseCleaningInfoAsync );
            // Delegate BeginInvoke runs OnBaseCleaningInfoAsync on a thread-pool thread, so the
            // cleaner does not wait for the label update; that method then marshals to the UI
            // thread.
            ev.BeginInvoke( args.InfoMsg, null, null );
        }
        delegate void InitProgressEventHandler(int step, int maxPos);
        delegate void StepProgressEventHandler(int value);
        delegate void ShowProgressEventHandler(bool show);

        private void OnBaseCleaningInfoAsync( string info )
        {
            // On the usual thread-pool path InvokeRequired is true and the string overload is run
            // through Invoke; otherwise the label is set directly.
            if ( this.InvokeRequired ) 
            {
                InfoEventHandler method = new InfoEventHandler( this.OnBaseCleaningInfo );
                this.Invoke(method, new object[] {info});
            } else 
            {
                this.OnBaseCleaningInfo( info );
            }
        }

        private void OnBaseCleaningInfo( string info )
        {
            // Assigning only on change avoids a repaint when the same message arrives again.
            if ( ctlMessage.Text != info )
                ctlMessage.Text = info;
        }

        private void OnInitProgress(object sender, InitProgressEventArgs args)
        {
            // A new range restarts the stored value at zero, matching what InitProgressBar does to
            // the bar.
            infoData.value = 0;
            infoData.step = args.Step;
            infoData.maxValue = args.MaxPos;

            if ( !this.Visible )
                return;
            if ( this.InvokeRequired ) 
            {
                InitProgressEventHandler method = new InitProgressEventHandler( this.InitProgressBar );
                this.Invoke( method, new object[]{ args.Step, args.MaxPos } );
            } else 
            {
                this.InitProgressBar( args.Step, args.MaxPos );
            }
        }

        private void OnStepProgress(object sender, StepProgressEventArgs args)
        {
            // Accumulates steps even while hidden; the total may run past maxValue and is clamped
            // only when VisibleChanged replays it.
            infoData.value += args.Step;

            if ( !this.Visible )
                return;
            if ( this.InvokeRequired ) 
            {
                StepProgressEventHandler method = new StepProgressEventHandler( this.StepProgressBar );
                this.Invoke( method, new object[]{ args.Step } );
            } 
            else 
            {
                this.StepProgressBar( args.Step );
            }
        }

        private void OnShowProgress(object sender, ShowProgressEventArgs args)
        {
            // Bar visibility is remembered the same way as the message and range.
            infoData.showProgressBar = args.Show;

            if ( !this.Visible )
                return;
            if ( this.InvokeRequired ) 
            {
                ShowProgressEventHandler method = new ShowProgressEventHandler( this.ShowProgressBar );
                this.Invoke( method, new object[]{ args.Show } );
            } else 
            {
                this.ShowProgressBar( args.Show );
            }
        }

        private void ShowProgressBar(bool show)
        {
            progressBar.Visible = show;
        }

        private void InitProgressBar(int step, int maxPos)
        {
            progressBar.Step = step;
            progressBar.Maximum = maxPos;
            progressBar.Value = 0;
        }

        private void StepProgressBar()
        {
            StepProgressBar(1);
        }
        private void StepProgressBar(int value)
        {
            // Clamps so Value never exceeds Maximum, which ProgressBar rejects with
            // ArgumentOutOfRangeException. For example, Value 98 with Maximum 100 and step 5 gives
            // 100 through this branch; step 2 reaches 100 through the else branch.
            if ( (progressBar.Value + value) > progressBar.Maximum )
                progressBar.Value = progressBar.Maximum;
            else
                progressBar.Value += value;
        }

        /// <summary>
        /// Чистим все документы на указанный срок
        /// </summary>
        /// <param name="logDays">Срок хранения документов истории</param>
        /// <param name="salesDays">Срок хранения документов непосредственно продаж</param>
        /// <param name="sourceBase">База данных кассира</param>
        /// <param name="forceDelDirs">Список каталогов с приоритетом на удаление</param>
        public void Execute(int logDays, int salesDays, IMPDataBase sourceBase, ArrayList forceDelDirs)
        {
            // Postponed receipts get the same retention period as sales, because salesDays is
            // passed for both.
            Execute(logDays, salesDays, salesDays, sourceBase, forceDelDirs);
        }

        /// <summary>
        /// Чистим все документы на указанный срок
        /// </summary>
        /// <param name="logDays">Срок хранения документов истории</param>
        /// <param name="salesDays">Срок хранения документов непосредственно продаж</param>
        /// <param name="postPonedRec">Срок хранения отложенных чеков</param>
        /// <param name="sourceBase">База данных кассира</param>
        /// <param name="forceDelDirs">Список каталогов с приоритетом на удаление</param>
        public void Execute(int logDays, int salesDays, int postPonedRec, IMPDataBase sourceBase, ArrayList forceDelDirs)
        {
            // Resets flags and texts left from a previous run before starting; the abort button
            // hidden by btnAbort_Click is shown again.
            btnAbort.Visible = true;
            hadError = false;
            isTerminated = false;
            ctlMessage.Text = CultureStrings.CleaningProgress;
            btnAbort.Text = CultureStrings.AbortButtonName;
            // Асинхронный метод
            dbCleaner.Start(logDays, salesDays, postPonedRec, sourceBase, forceDelDirs);
        }

        /// <summary>
        /// Прервать выполнение операции
        /// </summary>
        public void Abort()
        {
            // Unlike the abort button, this calls Stop without waiting, hiding the form or raising
            // CleaningAborted, and does nothing when no run is active.
            if ( dbCleaner.IsRunning ) 
            {
                isTerminated = true;
                dbCleaner.Stop();
            }
        }

        public bool HadError
        {
            get { return hadError; }
        }

        /// <summary>
        /// Было ли прекращено выполнение операции (не обязательно, вследствии ошибки)
        /// </summary>
        public bool Terminated
        {
            get{ return isTerminated; }
        }

        /// <summary>
        /// Show progress bar
        /// </summary>
        public void Show(System.Windows.Forms.Form ownerForm)
        {
            // With a null ownerForm the form keeps its current Location, since StartPosition is
            // Manual.
            Owner = null;

            Owner = ownerForm;
            if ( ownerForm != null ) 
            {
                // Centres on the owner. With Left 100, Right 500 and this form 367 wide, left is
                // 300 - 183 = 117; top is found the same way from Top, Bottom and Height.
                int left = (ownerForm.Left + ownerForm.Right)/2 - this.Width/2;
                int top = (ownerForm.Top + ownerForm.Bottom)/2 - this.Height/2;
                this.Location = new Point(left, top);
            }
            this.Show();
            Activate();
        }

        /// <summary>
        /// Закрываем и выгружаем окно
        /// </summary>
        public void Exit()
        {
            // closeWindow lets CleanerProgressForm_FormClosing allow this Close; handlers are
            // detached first so no cleaner event reaches the closing form.
            closeWindow = true;
            Unregister();
            this.Close();
        }

        private bool closeWindow;

        /// <summary>
        /// Выполняется ли очистка
        /// </summary>
        public bool IsRunning
        {
            get { return dbCleaner.IsRunning; }
        }

        #region InfoData

        private void CleanerProgressForm_VisibleChanged(object sender, EventArgs e)
        {
            if ( !this.Visible )
                return;
            // Replays the snapshot gathered while the form was hidden; Step and Maximum are set
            // before Value so the value is checked against the current range.
            progressBar.Visible = infoData.showProgressBar;
            progressBar.Step = infoData.step;
            progressBar.Maximum = infoData.maxValue;
            // Keeps the replayed value inside the range; for example, value 120 with maxValue 100
            // shows a full bar at 100.
            if ( infoData.value > infoData.maxValue )
                progressBar.Value = infoData.maxValue;
            else
                progressBar.Value = infoData.value;
            ctlMessage.Text = infoData.infoMsg;
        }

        #endregion

        private void CleanerProgressForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Exit and system shutdown close normally. A close by the user is cancelled, and other
            // reasons, such as the owner closing, are let through.
            if ( closeWindow || e.CloseReason == CloseReason.WindowsShutDown )
                return;
            if ( e.CloseReason == CloseReason.UserClosing )
                e.Cancel = true;            
        }

        #region Delegats

        /// <summary>
        /// Делегат получающий сигнал об окончании очистки
        /// </summary>
        public delegate void CleaningFinishedEventHandler(object sender, EventArgs args);

        /// <summary>
        /// Делегат получающий сигнал об ошибке очистки
        /// </summary>
        public delegate void CleaningErrorEventHandler(object sender, CleanerErrorEventArgs args);

        /// <summary>
        /// Делегат получающий сигнал о прерывании очистки
        /// </summary>
        public delegate void CleaningAbortedEventHandler(object sender, EventArgs args);

        #endregion
	}
}
