/*
 * Runs a long operation of the add-in. With a progress window it runs the operation while the
 * modal window shows a progress bar and a Cancel button: the operation reports its position through
 * ProgressValueArgs.UpdatePosition (which also lets the window answer its Cancel button) and stops
 * when it finds Cancel set. Without one it simply calls the operation.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace AddinExpress.AddIns.Templates
{
    internal delegate void ProgressMethod(ProgressValueArgs e);

    /// <summary>
    /// What the operation gets: its data, and the way to report progress and to learn of Cancel.
    /// </summary>
    internal class ProgressValueArgs
    {
        private readonly ProgressForm form;

        internal ProgressValueArgs(object dataObj, ProgressForm form)
        {
            DataObj = dataObj;
            this.form = form;
        }

        public object DataObj { get; private set; }

        /// <summary>
        /// Set when the user has asked to stop; the operation stops at its next look.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// The position that means done.
        /// </summary>
        public int MaxValue { get; set; }

        public void UpdatePosition(int position)
        {
            if (form != null)
                form.ShowPosition(position, MaxValue);
        }
    }

    internal class ProgressForm : Form
    {
        private Label labelText;
        private ProgressBar progressBar;
        private DevExpress.XtraEditors.SimpleButton buttonCancel;

        private readonly ProgressMethod method;
        private readonly ProgressValueArgs args;
        private bool running;
        private ExceptionDispatchInfo failure;

        /// <summary>
        /// Calls method with dataObj, in a progress window titled caption when showProgress is
        /// true. An exception of the operation reaches the caller either way.
        /// </summary>
        internal static void DialogExecuteThread(ProgressMethod method, bool showProgress, object dataObj, string caption)
        {
            if (!showProgress)
            {
                method(new ProgressValueArgs(dataObj, null));
                return;
            }

            using (ProgressForm form = new ProgressForm(method, dataObj, caption))
            {
                form.ShowDialog();
                if (form.failure != null)
                    form.failure.Throw();
            }
        }

        private ProgressForm(ProgressMethod method, object dataObj, string caption)
        {
            this.method = method;
            args = new ProgressValueArgs(dataObj, this);
            InitializeComponent();
            Text = caption;
        }

        internal void ShowPosition(int position, int maxValue)
        {
            progressBar.Maximum = Math.Max(maxValue, 1);
            progressBar.Value = Math.Max(0, Math.Min(position, progressBar.Maximum));
            // Lets the window paint and take a click on Cancel while the operation runs.
            Application.DoEvents();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            BeginInvoke(new MethodInvoker(run));
        }

        private void run()
        {
            running = true;
            try
            {
                method(args);
            }
            catch (Exception ex)
            {
                failure = ExceptionDispatchInfo.Capture(ex);
            }
            finally
            {
                running = false;
            }
            Close();
        }

        /// <summary>
        /// Closing the window while the operation runs counts as Cancel; it closes when the
        /// operation has stopped.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (running)
            {
                args.Cancel = true;
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            args.Cancel = true;
            labelText.Text = "Stopping...";
            buttonCancel.Enabled = false;
        }

        private void InitializeComponent()
        {
            labelText = new Label();
            progressBar = new ProgressBar();
            buttonCancel = new DevExpress.XtraEditors.SimpleButton();

            labelText.Location = new Point(12, 12);
            labelText.Size = new Size(360, 18);
            labelText.Text = "Working, please wait...";
            progressBar.Location = new Point(12, 36);
            progressBar.Size = new Size(360, 18);
            buttonCancel.Text = "Cancel";
            buttonCancel.Location = new Point(297, 64);
            buttonCancel.Size = new Size(75, 25);
            buttonCancel.Click += buttonCancel_Click;

            ClientSize = new Size(384, 101);
            Controls.Add(labelText);
            Controls.Add(progressBar);
            Controls.Add(buttonCancel);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
