using System;
using System.Windows.Forms;

using OpenNETCF.ComponentModel;
using OpenNETCF.IoC;

using UI.Helpers;
using UI.Services;

namespace UI.Features.Synchronization
{
    /// <summary>
    /// Synchronises the terminal with its server on a background worker and shows the progress
    /// that the synchroniser reports.
    /// </summary>
    public class SynchronizeForm : Form
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SynchronizeForm));

        private readonly SynchronizerService synchronizer;
        private readonly BackgroundWorker worker = new BackgroundWorker();

        private readonly TextBox userText = new TextBox();
        private readonly TextBox passwordText = new TextBox();
        private readonly Button startButton = new Button();
        private readonly Label mainTaskLabel = new Label();
        private readonly ProgressBar mainTaskBar = new ProgressBar();
        private readonly Label detailTaskLabel = new Label();
        private readonly ProgressBar detailTaskBar = new ProgressBar();
        private readonly Label resultLabel = new Label();

        public SynchronizeForm()
        {
            this.synchronizer = RootWorkItem.Services.Get<SynchronizerService>();

            this.Text = "Synchronize";
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.passwordText.PasswordChar = '*';
            this.startButton.Text = "Start";
            this.startButton.Click += this.StartButton_Click;
            this.resultLabel.Height = 60;
            FormHelper.Stack(this,
                new Label() { Text = "User" }, this.userText,
                new Label() { Text = "Password" }, this.passwordText,
                this.startButton, this.mainTaskLabel, this.mainTaskBar, this.detailTaskLabel, this.detailTaskBar, this.resultLabel);

            this.worker.DoWork += (sender, e) =>
            {
                string[] account = (string[])e.Argument;
                this.synchronizer.Synchronize(this.worker, account[0], account[1]);
            };
            this.worker.ProgressChanged += this.Worker_ProgressChanged;
            this.worker.RunWorkerCompleted += this.Worker_RunWorkerCompleted;
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            this.startButton.Enabled = false;
            this.resultLabel.Text = string.Empty;
            this.worker.RunWorkerAsync(new string[] { this.userText.Text, this.passwordText.Text });
        }

        private void Worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            this.mainTaskLabel.Text = this.synchronizer.MainTaskTitle;
            this.mainTaskBar.Maximum = Math.Max(1, this.synchronizer.MainTaskCount);
            this.mainTaskBar.Value = Math.Min(this.mainTaskBar.Maximum, this.synchronizer.MainTaskProgress);
            this.detailTaskLabel.Text = this.synchronizer.DetailTaskTitle;
            this.detailTaskBar.Maximum = Math.Max(1, this.synchronizer.DetailTaskCount);
            this.detailTaskBar.Value = Math.Min(this.detailTaskBar.Maximum, this.synchronizer.DetailTaskProgress);
        }

        private void Worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            this.startButton.Enabled = true;
            if (e.Error != null)
            {
                logger.Error("Synchronization failed", e.Error);
                this.resultLabel.Text = e.Error.Message;
            }
            else if (this.synchronizer.Error)
            {
                this.resultLabel.Text = this.synchronizer.ErrorMessage;
            }
            else
            {
                this.resultLabel.Text = "Synchronization successful";
            }
            logger.Info(this.resultLabel.Text);
        }
    }
}
