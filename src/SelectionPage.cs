using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Dorrevia.Toolbox.BusinessLogic;
using Dorrevia.Toolbox.Dialogs;

namespace Dorrevia.ServoBackup
{
    /// <summary>
    /// In the selection page, we will scan for devices and wait for the user to select one or more for backup
    /// </summary>
    /// <remarks>Possible extension points
    /// - If you want to define a minimum/maximum allowed selection, do that and set PageValid accordingly when the selection changes</remarks>
    public partial class SelectionPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        internal SelectionPage()
        {
            InitializeComponent();

            // Without this subscription PageValid would stay false and the wizard could not
            // proceed.
            deviceSelection.SelectedDevicesChanged += DeviceSelection_SelectedDevicesChanged;
        }

        /// <summary>
        /// Event handler for changes of the device selection. We check if devices are selected and update the 
        /// page valid property accordingly
        /// </summary>
        /// <param name="sender">object that sent the event</param>
        /// <param name="e">information about the event</param>
        private void DeviceSelection_SelectedDevicesChanged(object sender, EventArgs e)
        {
            // This keeps PageValid in step with ValidationMessage: at least one selected device is
            // needed to continue.
            this.PageValid = deviceSelection.SelectedDevices.Count() > 0;
        }

        #region IWizardPage Members

        /// <summary>
        /// A user control without client area displayed in the wizard
        /// </summary>
        public UserControl Content
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// checks if the page is in some kind of busy state.
        /// </summary>
        /// <remarks>We are not implementing this, since our job is relatively short, but you could show a busy indicator here</remarks>
        public bool IsBusy
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// This defines if we can proceed to the next page
        /// </summary>
        /// <remarks>The page is valid as soon as at least one device is selected.</remarks>
        public bool PageValid
        {
            get; private set;
        }

        /// <summary>
        /// The message shown when the page is not valid
        /// </summary>
        public string ValidationMessage
        {
            get { return "At least one device has to be selected before continuing."; }
        }

        /// <summary>
        /// The method is called when the backup is cancelled
        /// </summary>
        /// <remarks>we do not need this method, since we have no temporary state</remarks>
        public void Cancel()
        {
            ;
        }

        /// <summary>
        /// The method is called when the page gets unloaded
        /// </summary>
        /// <remarks>We do nothing here, since we have no setting to save here, because RunBusinessLogic does all the work
        /// It would also be possible to actually do stuff here instead of in the implementation of RunBusinessLogic</remarks>
        public void Save()
        {
            ;
        }

        /// <summary>
        /// The method is called when the page gets loaded and does preparations
        /// </summary>
        /// <remarks>We display a short description here and wait for the devices to be found</remarks>
        void IWizardPage.Load()
        {
            this.lbl_StepDescription.Text = "Step 2: \nSelect the devices you want to backup.";
            this.lbl_StepDescription.ResetForeColor();
            // Each Load sets the description and starts a new scan.
            ScanBus();
        }

        /// <summary>
        /// Scans the bus for connect devices
        /// </summary>
        private void ScanBus()
        {
            bool showRangeDialog = false;
            // Only ModbusTCP, and Powerlink over an X20 module, ask for an ID range. Every other
            // bus type scans 1 to 239 without asking.
            switch (BusManager.Instance.CurrentBusType)
            {
                case enumBusType.Powerlink:
                    // If it is defined to communicate via given EPSG X20 CM module for powerlink connection to the control card, 
                    // then show range scan dialog
                    if (BusManager.Instance.BusConfig.PowerlinkConfig.CommunicationOverX20)
                    {
                        showRangeDialog = true;
                    }
                    break;

                case enumBusType.ModbusTCP:
                    // If communication via Ethernet, show range scan dialog
                    showRangeDialog = true;
                    break;
                default:
                    break;
            }

            // If range scan dialog should be shown before doing a scan for devices, ...
            if (showRangeDialog)
            {
                // ... show range scan dialog, ...
                using (SetScanRangeDialog dialog = new SetScanRangeDialog())
                {
                    // The dialog opens prefilled with the same 1 to 239 range used when no dialog
                    // is shown.
                    dialog.RangeFrom = 1;
                    dialog.RangeTo = 239;
                    // Cancelling the dialog skips the scan entirely, so the page stays invalid.
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // ... and then do the scan for devices given the selected IDs from the dialog
                        ScanForDevices(dialog.RangeFrom, dialog.RangeTo);
                    }
                }
            }
            else
            {
                // ...otherwise just scan the bus for all devices
                ScanForDevices(1, 239);
            }
        }

        /// <summary>
        /// Method for scanning for devices with given IDs range
        /// </summary>
        /// <param name="rangeFromId">The lowest device id for the scan range</param>
        /// <param name="rangeToId">The highest device id for the scan range</param>
        public void ScanForDevices(uint rangeFromId, uint rangeToId)
        {
            // Do a scan only if the system is offline (otherwise there may be devices to be found, that, under load, will affect the scan progress)
            if (BusManager.Instance.OnlineState == OnlineState.Offline)
            {
                // Without an offline bus no scan happens, and the device list is left as it was.
                this.Cursor = Cursors.WaitCursor;
                // The scan runs on a pool thread so the UI thread stays free to show and update
                // the modal search form, and this method returns before the scan ends.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // Null means "search not finished". The loop below polls for it, so the search
                    // must assign a list, even an empty one, for this thread to continue.
                    List<Device> devices = null;

                    using (DeviceSearchForm form = new DeviceSearchForm())
                    {
                        // Here is used an additional thread pool to ensure that even on systems that does 
                        // no have multi core CPU the scroll form has correct time to react
                        ThreadPool.QueueUserWorkItem(p =>
                        {
                            // The 200 ms pause gives the search form time to appear before the
                            // search starts reporting progress through form.UpdateState.
                            Thread.Sleep(200);
                            devices = BusManager.Instance.SearchForConnectedDevices(rangeFromId, rangeToId, form.UpdateState, true);
                        });

                        // The search form is displayed on the UI thread, as it is the owner of a modal dialog
                        Invoke(new MethodInvoker(() => { form.ShowDialog(this); }));
                    }

                    // when all devices are collected, continue
                    while (devices == null)
                        Thread.Sleep(5);

                    // The device list and label are controls, so they are updated on the UI
                    // thread.
                    Invoke(new MethodInvoker(() =>
                    {
                        this.Cursor = Cursors.Default;
                        // The device selection control takes input for a type grouping
                        var devicesByType = DeviceManager.Instance.SortByType(devices);
                        deviceSelection.AddDevices(devicesByType);

                        // An empty result only changes the label. PageValid stays false because
                        // nothing can be selected.
                        if (devicesByType.Count() == 0)
                        {
                            lbl_StepDescription.ForeColor = System.Drawing.Color.Red;
                            lbl_StepDescription.Text = "Step 2: \nNo devices found! Please check connection and powercycle devices.";
                        }
                    }
                  ));

                });
            }
        }

        /// <summary>
        /// The method starts the operation
        /// </summary>
        /// <returns>the return value indicates if the operation was successful
        /// we always return true</returns>
        public bool Run()
        {
            // 1. Use the selected devices to go online
            List<Device> selectedDevices = new List<Device>(this.deviceSelection.SelectedDevices);
            List<Device> allDevices = new List<Device>(this.deviceSelection.Devices);
            // This holds every listed device, selected or not, whose ID DeviceManager does not
            // already have. Adding only these keeps each ID registered once.
            List<Device> newDevices = new List<Device> (allDevices.Where(dev => !DeviceManager.Instance.Devices.Any(dm => dev.ID == dm.ID )));
            // do not add twice
            DeviceManager.Instance.Add(newDevices);
            
            this.Cursor = Cursors.WaitCursor;
            // TryGoOnline sets DeviceManager.Instance.GlobalDeviceConnectionState. Later steps
            // depend on that value showing at least OfflineReading capability.
            if (selectedDevices.Count > 0)
            {
                List<Device> goOnlineDevices;
                DeviceConnectionState goOnlineResult = new DeviceConnectionState();

                // This Function call sets DeviceManager.Instance.GlobalDeviceConnectionState
                // This means that it must be evaluated, that at least OfflineReading capability is achieved
                DeviceManager.Instance.TryGoOnline(selectedDevices, out goOnlineDevices, goOnlineResult);
            }
            // Every listed device that was not selected is taken offline.
            List<Device> notSelectedDevices = allDevices.Except(selectedDevices).ToList();
            // Going offline runs in the background, so Run returns true without waiting for it.
            ThreadPool.QueueUserWorkItem(o =>
            {
                foreach (var item in notSelectedDevices)
                {
                    DeviceManager.Instance.TryGoOffline(item);
                }
            });

            this.Cursor = Cursors.Default;

            // 2. Return with success
            return true;
        }

        #endregion
    }
}
