/*
 * Shows a progress dialog while a BackgroundWorker runs a stepwise event backup through
 * DatabaseGateway, then closes itself. The constructor sizes the bar and starts the worker; DoWork
 * runs one gateway step per index and reports it, ProgressChanged moves the bar on the UI thread,
 * and RunWorkerCompleted allows and performs the close. Any earlier close attempt is refused and
 * turned into a cancellation request, so the form only goes away after the worker ends.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using LogBrowsersUtils.Properties;

namespace LogBrowsersUtils.Dialogs
{
    /// <summary>
    /// Диалог прогресса бекапирования событий
    /// </summary>
    public class DialogBackupProgress : Form
    {
        private readonly DatabaseGateway databaseGateway = new DatabaseGateway();
        private bool canClose;
        private bool cancelled;

        private IContainer components;
        private Button btnCancel;
        private PictureBox pictureBox1;
        private Label lblTransfer;
        private ProgressBar progressBar;
        private BackgroundWorker backgroundWorker;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DialogBackupProgress(int stepCount)
        {
            InitializeComponent();

            progressBar.Value = 0;
            progressBar.Minimum = 0;
            progressBar.Maximum = 0;
            // With stepCount 3, DoWork runs steps 0, 1, 2, then a final step 3; with zero or a
            // negative count, Maximum stays 0 and only the final step 0 runs.
            if (stepCount > 0) progressBar.Maximum = stepCount;

            //запустим backgroundWorker
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Шаг бекапирования
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            for (int i = 0; i < progressBar.Maximum; i++)
            {
                //если отменили
                if (backgroundWorker.CancellationPending)
                {
                    // Set before returning so a later FormClosing does not request cancellation
                    // again; AbortBackup is called instead of any further steps.
                    cancelled = true;
                    databaseGateway.AbortBackup();
                    return;
                }

                //отображаем прогресс
                backgroundWorker.ReportProgress(i);

                //выполним шаг архивации
                databaseGateway.BackupEventsStep(i);
            }

            //добиваем прогресс до 100%
            backgroundWorker.ReportProgress(progressBar.Maximum);
            // This step runs after progress reached Maximum, when ProgressChanged has already
            // disabled cancelling, so it always runs unless the loop returned early.
            databaseGateway.BackupEventsStep(progressBar.Maximum);
        }

        /// <summary>
        /// Отображаем прогресс для ProgressBar
        /// </summary>
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            if (progressBar.Value == progressBar.Maximum)
            {
                lblTransfer.Text = Resources.RemoveEvents;
                lblTransfer.Update();
                btnCancel.Enabled = false;
            }
        }

        /// <summary>
        /// Закончили пошаговое бекапирование журнальных строк логбраузера
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Must be set before Close, otherwise FormClosing would veto this close as well.
            canClose = true;
            Close();
        }

        /// <summary>
        /// Закрытие формы
        /// </summary>
        private void DialogBackupProgress_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When shown modally, clicking btnCancel (DialogResult.Cancel) or pressing Escape also
            // lands here, so both paths request cancellation.
            if (!cancelled && !canClose)
            {
                btnCancel.Enabled = false;
                lblTransfer.Text = Resources.Canceling;
                lblTransfer.Update();

                backgroundWorker.CancelAsync();
            }

            //если бекапирование не закончено обоснованно, закрытие формы отменяем
            e.Cancel = !canClose;
        }

        /// <summary>
        /// Отменили бекапирование
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            lblTransfer.Text = Resources.Canceling;
            lblTransfer.Update();

            backgroundWorker.CancelAsync();
        }

        private void DialogBackupProgress_Load(object sender, EventArgs e)
        {
            ActiveControl = btnCancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ReportProgress and CancelAsync throw InvalidOperationException unless
        /// WorkerReportsProgress and WorkerSupportsCancellation stay true.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogBackupProgress));
            btnCancel = new Button();
            pictureBox1 = new PictureBox();
            lblTransfer = new Label();
            progressBar = new ProgressBar();
            backgroundWorker = new BackgroundWorker();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.Click += btnCancel_Click;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Resources.information32;
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // lblTransfer
            // 
            resources.ApplyResources(lblTransfer, "lblTransfer");
            lblTransfer.Name = "lblTransfer";
            // 
            // progressBar
            // 
            resources.ApplyResources(progressBar, "progressBar");
            progressBar.Name = "progressBar";
            // 
            // backgroundWorker
            // 
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
            // 
            // DialogBackupProgress
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(pictureBox1);
            Controls.Add(lblTransfer);
            Controls.Add(progressBar);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogBackupProgress";
            ShowInTaskbar = false;
            FormClosing += DialogBackupProgress_FormClosing;
            Load += DialogBackupProgress_Load;
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }
    }
}
