using System;
using System.Windows.Forms;

using OpenNETCF.IoC;

using UI.Features.BeginningBalance;
using UI.Features.Login;
using UI.Features.Redemption;
using UI.Features.Synchronization;
using UI.Helpers;
using UI.Services;

namespace UI.Features.Main
{
    /// <summary>
    /// The terminal's main window: a menu of its jobs.
    /// </summary>
    public class MainForm : Form
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MainForm));

        private readonly FlowLayoutPanel menu = new FlowLayoutPanel();

        public MainForm()
        {
            this.Text = "WIC Terminal";
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.menu.Dock = DockStyle.Fill;
            this.menu.FlowDirection = FlowDirection.TopDown;
            this.Controls.Add(this.menu);
            this.AddMenuItem("Synchronize", this.Synchronize);
            this.AddMenuItem("Login", this.Login);
            this.AddMenuItem("Sale", this.Sale);
            this.AddMenuItem("Balance", this.Balance);
            this.AddMenuItem("Terminal settings", this.PrintTerminalSettings);
            this.AddMenuItem("Cashier report", this.PrintCashierReport);
        }

        private void AddMenuItem(string text, Action action)
        {
            Button button = new Button();
            button.Text = text;
            button.Width = 220;
            button.Height = 36;
            button.Click += (sender, e) =>
            {
                logger.DebugFormat("Menu: {0}", text);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    logger.Error(text, ex);
                    MessageBox.Show(ex.Message, text);
                }
            };
            this.menu.Controls.Add(button);
        }

        private void Synchronize()
        {
            using (SynchronizeForm form = new SynchronizeForm())
            {
                form.ShowDialog(this);
            }
        }
    
        private void Login()
        {
            using (LoginForm form = new LoginForm())
            {
                form.ShowDialog(this);
            }
        }

        private void Sale()
        {
            Presenter presenter = new Presenter();
            MainView view = new MainView(presenter);
            view.FormClosed += (sender, e) => presenter.Dispose();
            if (!presenter.StartInteraction())
            {
                view.Dispose();
                presenter.Dispose();
            }
        }

        private void Balance()
        {
            using (BalanceInquiryPresenter presenter = new BalanceInquiryPresenter())
            {
                presenter.StartInteraction();
            }
        }

        private void PrintTerminalSettings()
        {
            new ReceiptPrinter().PrintTerminalSettings();
        }

        private void PrintCashierReport()
        {
            SecurityService security = RootWorkItem.Services.Get<SecurityService>();
            if (security.Cashier == null)
            {
                MessageBox.Show("Please log in first", "Cashier report");
                return;
            }
            RepositoryService repository = RootWorkItem.Services.Get<RepositoryService>();
            new ReceiptPrinter().PrintCashierTransactions(security.Cashier.CashierNumber, repository, repository.CurrentTerminalSettings);
        }
    }
}
