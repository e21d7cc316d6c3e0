using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dorrevia.Toolbox.BusinessLogic;
using Dorrevia.Toolbox.Dialogs;

namespace Dorrevia.ServoBackup.Example
{
    /// <summary>
    /// Does the host's part: shows the wizard's page with Next and Cancel on a simulated bus
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Fills the simulated bus from the arguments and shows the page
        /// </summary>
        /// <param name="args">the bus type, X20 where Powerlink goes over an X20 module, then ID:Type for each device</param>
        [STAThread]
        public static void Main(string[] args)
        {
            BusManager.Instance.CurrentBusType = (enumBusType)Enum.Parse(typeof(enumBusType), args[0]);
            foreach (string arg in args.Skip(1))
            {
                if (arg == "X20")
                {
                    BusManager.Instance.BusConfig.PowerlinkConfig.CommunicationOverX20 = true;
                }
                else
                {
                    string[] idAndType = arg.Split(':');
                    BusManager.Instance.Devices.Add(new Device { ID = uint.Parse(idAndType[0]), Type = idAndType[1] });
                }
            }

            IWizardPage page = new ServoBackupWizard().Pages[0];
            Form window = new Form { Text = "Servo backup", ClientSize = new Size(654, 424) };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            Button cancel = new Button { Text = "Cancel" };
            Button next = new Button { Text = "Next" };
            buttons.Controls.AddRange(new Control[] { cancel, next });
            next.Click += (sender, e) =>
            {
                if (!page.PageValid)
                {
                    MessageBox.Show(page.ValidationMessage);
                    return;
                }
                page.Save();
                Console.WriteLine("Run returned " + page.Run());
            };
            cancel.Click += (sender, e) =>
            {
                page.Cancel();
                window.Close();
            };
            page.Content.Dock = DockStyle.Fill;
            window.Controls.AddRange(new Control[] { page.Content, buttons });
            window.Shown += (sender, e) => page.Load();
            Application.Run(window);
        }
    }
}
