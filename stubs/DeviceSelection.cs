// Stand-in of the Dorrevia Toolbox host's device list, which can't be had here: see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dorrevia.Toolbox.BusinessLogic;

namespace Dorrevia.Toolbox.DeviceBackup
{
    /// <summary>
    /// Lists devices by type in a tree with check boxes
    /// </summary>
    public class DeviceSelection : UserControl
    {
        private readonly TreeView tree = new TreeView { CheckBoxes = true, Dock = DockStyle.Fill };

        /// <summary>
        /// Raised when a tick changes
        /// </summary>
        public event EventHandler SelectedDevicesChanged;

        /// <summary>
        /// Shows the tree and forwards its ticks
        /// </summary>
        public DeviceSelection()
        {
            Controls.Add(tree);
            tree.AfterCheck += (sender, e) => SelectedDevicesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>All listed devices</summary>
        public IEnumerable<Device> Devices
        {
            get { return DeviceNodes.Select(node => (Device)node.Tag); }
        }

        /// <summary>The ticked devices</summary>
        public IEnumerable<Device> SelectedDevices
        {
            get { return DeviceNodes.Where(node => node.Checked).Select(node => (Device)node.Tag); }
        }

        private IEnumerable<TreeNode> DeviceNodes
        {
            get { return tree.Nodes.Cast<TreeNode>().SelectMany(typeNode => typeNode.Nodes.Cast<TreeNode>()); }
        }

        /// <summary>
        /// Lists the given devices in place of the earlier ones, a node per type with a node per device under it
        /// </summary>
        /// <param name="devicesByType">the devices, grouped by type</param>
        public void AddDevices(IEnumerable<IGrouping<string, Device>> devicesByType)
        {
            tree.Nodes.Clear();
            foreach (IGrouping<string, Device> group in devicesByType)
            {
                TreeNode typeNode = tree.Nodes.Add(group.Key);
                typeNode.Nodes.AddRange(group.Select(device => new TreeNode("ID " + device.ID) { Tag = device }).ToArray());
            }
            tree.ExpandAll();
        }
    }
}
