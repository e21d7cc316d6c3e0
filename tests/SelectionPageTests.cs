using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dorrevia.Toolbox.BusinessLogic;
using Dorrevia.Toolbox.DeviceBackup;
using Dorrevia.Toolbox.Dialogs;
using Xunit;

namespace Dorrevia.ServoBackup.Tests
{
    /// <summary>
    /// Drives the selection page through IWizardPage as the host does, on the stand-in's simulated bus
    /// </summary>
    public class SelectionPageTests : IDisposable
    {
        private readonly IWizardPage page = new ServoBackupWizard().Pages[0];
        private readonly Form host = new Form();
        private readonly Device servo3 = new Device { ID = 3, Type = "Servo" };
        private readonly Device servo7 = new Device { ID = 7, Type = "Servo" };
        private readonly Device io12 = new Device { ID = 12, Type = "IO" };

        /// <summary>
        /// Puts four devices on a Powerlink bus, one of them out of the scan's range, and shows the page
        /// </summary>
        public SelectionPageTests()
        {
            BusManager.Instance.CurrentBusType = enumBusType.Powerlink;
            BusManager.Instance.BusConfig.PowerlinkConfig.CommunicationOverX20 = false;
            BusManager.Instance.Devices.Clear();
            BusManager.Instance.Devices.AddRange(new[] { servo3, servo7, io12, new Device { ID = 240, Type = "Servo" } });
            DeviceManager.Instance.Devices.Clear();
            host.Controls.Add(page.Content);
            host.Show();
        }

        /// <summary>
        /// Closes the page's window
        /// </summary>
        public void Dispose()
        {
            host.Dispose();
        }

        /// <summary>Load sets the step text; Powerlink scans 1 to 239 without asking and lists the devices by type</summary>
        [Fact]
        public void PowerlinkScansAllIdsWithoutAsking()
        {
            Assert.Equal("Servo: 3 7; IO: 12", LoadAndWait());
            Assert.Equal("Step 2: \nSelect the devices you want to backup.", StepLabel.Text);
            Assert.False(page.PageValid);
        }

        /// <summary>ModbusTCP, and Powerlink over X20, open the range dialog with 1 and 239 and scan the range given</summary>
        [Theory]
        [InlineData(enumBusType.ModbusTCP, false)]
        [InlineData(enumBusType.Powerlink, true)]
        public void RangeDialogBoundsTheScan(enumBusType busType, bool overX20)
        {
            BusManager.Instance.CurrentBusType = busType;
            BusManager.Instance.BusConfig.PowerlinkConfig.CommunicationOverX20 = overX20;
            uint[] opened = null;
            string listing = LoadAndWait(dialog =>
            {
                opened = new[] { dialog.RangeFrom, dialog.RangeTo };
                dialog.RangeFrom = 5;
                dialog.RangeTo = 20;
                dialog.AcceptButton.PerformClick();
            });
            Assert.Equal(new uint[] { 1, 239 }, opened);
            Assert.Equal("Servo: 7; IO: 12", listing);
        }

        /// <summary>Cancel in the range dialog lists nothing</summary>
        [Fact]
        public void CancellingTheRangeDialogSkipsTheScan()
        {
            BusManager.Instance.CurrentBusType = enumBusType.ModbusTCP;
            Assert.Equal("", LoadAndWait(dialog => dialog.CancelButton.PerformClick()));
        }

        /// <summary>An empty scan turns the step text red</summary>
        [Fact]
        public void NoDeviceFoundTurnsTheStepTextRed()
        {
            BusManager.Instance.Devices.Clear();
            Assert.Equal("", LoadAndWait());
            Assert.Equal(Color.Red, StepLabel.ForeColor);
            Assert.Contains("No devices found", StepLabel.Text);
        }

        /// <summary>PageValid follows the ticks</summary>
        [Fact]
        public void PageIsValidWhileDevicesAreTicked()
        {
            LoadAndWait();
            Tick(servo3, true);
            Assert.True(page.PageValid);
            Tick(servo3, false);
            Assert.False(page.PageValid);
        }

        /// <summary>Run registers each listed ID once, takes the ticked devices online and the others offline</summary>
        [Fact]
        public void RunRegistersEachIdOnceAndTakesTickedDevicesOnline()
        {
            DeviceManager.Instance.Devices.Add(new Device { ID = 7, Type = "Servo" });
            LoadAndWait();
            Tick(servo3, true);
            io12.Online = true;
            Assert.True(page.Run());
            Pump(() => !io12.Online);
            Assert.Equal(new uint[] { 3, 7, 12 }, DeviceManager.Instance.Devices.Select(device => device.ID).OrderBy(id => id));
            Assert.True(servo3.Online);
            Assert.False(io12.Online);
        }

        /// <summary>While a device is online, Load leaves the list as it was</summary>
        [Fact]
        public void LoadDoesNotScanWhileOnline()
        {
            LoadAndWait();
            Tick(servo3, true);
            page.Run();
            BusManager.Instance.Devices.Add(new Device { ID = 20, Type = "IO" });
            Assert.Equal("Servo: 3 7; IO: 12", LoadAndWait());
        }

        private Label StepLabel
        {
            get { return page.Content.Controls.OfType<Label>().Single(); }
        }

        private TreeView Tree
        {
            get { return page.Content.Controls.OfType<DeviceSelection>().Single().Controls.OfType<TreeView>().Single(); }
        }

        /// <summary>
        /// Lists the tree as "Type: ID ID; Type: ID"
        /// </summary>
        private string Listing()
        {
            return string.Join("; ", Tree.Nodes.Cast<TreeNode>().Select(typeNode =>
                typeNode.Text + ": " + string.Join(" ", typeNode.Nodes.Cast<TreeNode>().Select(node => ((Device)node.Tag).ID))));
        }

        /// <summary>
        /// Ticks or unticks a device's node as a user would
        /// </summary>
        private void Tick(Device device, bool ticked)
        {
            Tree.Nodes.Cast<TreeNode>().SelectMany(typeNode => typeNode.Nodes.Cast<TreeNode>()).Single(node => node.Tag == device).Checked = ticked;
        }

        /// <summary>
        /// Loads the page, answers the range dialog where one opens (by default with Cancel), and waits until the
        /// listing or the step text changes, or five seconds have passed
        /// </summary>
        private string LoadAndWait(Action<SetScanRangeDialog> answer = null)
        {
            string before = Listing();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    SetScanRangeDialog dialog = Application.OpenForms.OfType<SetScanRangeDialog>().FirstOrDefault();
                    if (dialog != null)
                    {
                        timer.Stop();
                        (answer ?? (shown => shown.CancelButton.PerformClick()))(dialog);
                    }
                };
                timer.Start();
                page.Load();
            }
            Pump(() => Listing() != before || StepLabel.ForeColor == Color.Red);
            return Listing();
        }

        private static void Pump(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }
}
