// Stand-in of the Dorrevia Toolbox host's wizard dialogs, which can't be had here: see README.md.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dorrevia.Toolbox.Dialogs
{
    /// <summary>
    /// A page of a wizard, as the host shows and drives it
    /// </summary>
    public interface IWizardPage
    {
        /// <summary>The control the host shows</summary>
        UserControl Content { get; }

        /// <summary>True while the page is busy</summary>
        bool IsBusy { get; }

        /// <summary>True when the wizard may proceed</summary>
        bool PageValid { get; }

        /// <summary>Why the page is not valid</summary>
        string ValidationMessage { get; }

        /// <summary>Called when the wizard is cancelled</summary>
        void Cancel();

        /// <summary>Called when the page is left</summary>
        void Save();

        /// <summary>Called when the page is shown</summary>
        void Load();

        /// <summary>Runs the page's operation</summary>
        /// <returns>true on success</returns>
        bool Run();
    }

    /// <summary>
    /// Asks for the range of device IDs to scan
    /// </summary>
    public class SetScanRangeDialog : Form
    {
        private readonly NumericUpDown from = new NumericUpDown { Location = new Point(10, 10), Minimum = 1, Maximum = 239 };
        private readonly NumericUpDown to = new NumericUpDown { Location = new Point(140, 10), Minimum = 1, Maximum = 239 };

        /// <summary>
        /// Lays out the two number fields and the OK and Cancel buttons
        /// </summary>
        public SetScanRangeDialog()
        {
            Text = "Scan range";
            ClientSize = new Size(270, 80);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(10, 45) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(140, 45) };
            Controls.AddRange(new Control[] { from, to, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The lowest ID to scan</summary>
        public uint RangeFrom
        {
            get { return (uint)from.Value; }
            set { from.Value = value; }
        }

        /// <summary>The highest ID to scan</summary>
        public uint RangeTo
        {
            get { return (uint)to.Value; }
            set { to.Value = value; }
        }
    }

    /// <summary>
    /// Shows the progress of a device search and closes when the search has finished
    /// </summary>
    public class DeviceSearchForm : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Fill };
        private volatile bool finished;

        /// <summary>
        /// Lays out the progress bar
        /// </summary>
        public DeviceSearchForm()
        {
            Text = "Searching for devices";
            ClientSize = new Size(300, 30);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Shows the progress; may be called on any thread, also before the form is shown
        /// </summary>
        /// <param name="percent">how much of the search is done</param>
        /// <param name="finished">true when the search has ended: the form closes</param>
        public void UpdateState(int percent, bool finished)
        {
            this.finished = finished;
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() => ShowState(percent, finished)));
            }
        }

        /// <summary>
        /// Closes the form at once when the search finished before it was shown
        /// </summary>
        /// <param name="e">information about the event</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (finished)
            {
                Close();
            }
        }

        private void ShowState(int percent, bool finished)
        {
            progressBar.Value = percent;
            if (finished)
            {
                Close();
            }
        }
    }
}
