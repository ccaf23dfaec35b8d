using System;
using System.Threading;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// Modal progress dialog of the survey report: SiteViewer sets CaldeRex's ReportFolder,
    /// ReportName and ReportList and shows it. It runs ReportProcess on a worker thread, lists the
    /// log lines and shows the progress the worker reports, and stops the worker on Cancel; it
    /// closes with OK when the worker has finished (the pattern of P330ImportMove).
    /// </summary>
    public class ReportForm : Form
    {
        private Button cancel;
        private ListBox listBox;
        private ProgressBar progressBar;

        private Thread reportThread;
        private ManualResetEvent threadEventStop = new ManualResetEvent(false);
        private ManualResetEvent threadStopped = new ManualResetEvent(false);

        public DelegateReportAddString m_DelegateReportAddString;
        public DelegateReportThreadFinished m_DelegateReportThreadFinished;

        public ReportForm()
        {
            InitializeComponent();
            m_DelegateReportAddString = new DelegateReportAddString(CallbackAddString);
            m_DelegateReportThreadFinished = new DelegateReportThreadFinished(CallbackThreadFinished);
        }

        private void InitializeComponent()
        {
            cancel = new Button { Name = "cancel", Text = "Cancel", Location = new System.Drawing.Point(406, 368), Size = new System.Drawing.Size(86, 30) };
            listBox = new ListBox { Name = "ListBox", Location = new System.Drawing.Point(15, 15), Size = new System.Drawing.Size(477, 300) };
            progressBar = new ProgressBar { Name = "progressBar", Location = new System.Drawing.Point(15, 330), Size = new System.Drawing.Size(477, 23) };
            cancel.Click += new EventHandler(cancel_Click);
            ClientSize = new System.Drawing.Size(512, 425);
            Controls.AddRange(new Control[] { listBox, progressBar, cancel });
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "ReportForm";
            Text = "ReportForm";
            StartPosition = FormStartPosition.CenterParent;
            Load += new EventHandler(ReportFormLoad);
            FormClosing += new FormClosingEventHandler(ReportFormClosing);
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void ReportFormLoad(object sender, EventArgs e)
        {
            threadEventStop.Reset();
            threadStopped.Reset();
            reportThread = new Thread(new ThreadStart(StartThreadActions));
            reportThread.Name = "Report";
            reportThread.Start();
        }

        private void ReportFormClosing(object sender, FormClosingEventArgs e)
        {
            // Signals the worker to stop, then waits for it while the worker's calls back to this
            // form are still served.
            Thread thread = reportThread;
            if (thread != null && thread.IsAlive)
            {
                threadEventStop.Set();
                while (thread.IsAlive && !threadStopped.WaitOne(100))
                {
                    Application.DoEvents();
                }
            }
        }

        private void CallbackAddString(string msg)
        {
            listBox.Items.Add(msg);
        }

        private void CallbackThreadFinished()
        {
            // The worker is done; closing need not wait for it (it waits for this call).
            reportThread = null;
            DialogResult = DialogResult.OK;
        }

        private void OnReportProgress(object source, ReportUpdate.ReportUpdateArgs e)
        {
            BeginInvoke(new MethodInvoker(delegate { progressBar.Value = e.CurrValue; }));
        }

        private void StartThreadActions()
        {
            ReportProcess reportProcess = new ReportProcess(threadEventStop, threadStopped, this);
            reportProcess.Event1.Progress += new ReportUpdate.ReportUpdateHandler(OnReportProgress);
            reportProcess.Run();
        }
    }
}
