/*
 * Builds and runs the Gerät menu and a status bar for USB modules: it lists found modules,
 * connects and disconnects them, shows the connected module's version details and sends the
 * configuration to it as KDF. The USB connection and the request sender are created only once the
 * window is shown and are closed when it closes. The request sender is shared with the rest of the
 * program through MyApplication.DeviceRequestInterface. Device list and connection events reach
 * the UI thread through Invoker. There buildDeviceMenu rebuilds the whole dropdown each time, and
 * usbConnectionChanged also updates the status bar and may switch the protocol.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EspaProgWin.Support;
using EspaProgWin.Transfer;
using EspaProgWin.USBCS;
using EspaProgWin.UserControls;
using IntelHexComm;
using USBCS;

namespace EspaProgWin
{
    public partial class MainWindow
    {
        #region Menü Gerät

        /// <summary>
        /// FTDI-Beschreibung der unterstützten Module
        /// </summary>
        private const string DEVICE_DESCRIPTION = "ADP-ESPA";

        /// <summary>
        /// Null until the window is shown; buildDeviceMenu checks for this.
        /// </summary>
        private USBConnectionManagement m_usbConnection;
        private DeviceRequestSender m_deviceRequestSender;
        /// <summary>
        /// These three items are created once and added again to the dropdown after each rebuild.
        /// </summary>
        private ToolStripMenuItem menuDeviceDisconnect;
        private ToolStripMenuItem menuDeviceInfo;
        private ToolStripMenuItem menuDeviceTransfer;
        private ToolStripStatusLabel statusLabel;

        /// <summary>
        /// Füllt das Menü "Gerät" (menuDevice): USB-Module, Trennen, Info, Übertragen.
        /// </summary>
        private void InitializeDeviceMenu()
        {
            menuDeviceDisconnect = new ToolStripMenuItem(_Text("Trennen"), null, menuDeviceDisconnect_Click);
            menuDeviceInfo = new ToolStripMenuItem(_Text("Info..."), null, menuDeviceInfo_Click);
            menuDeviceTransfer = new ToolStripMenuItem(_Text("Übertragen"), null, menuDeviceTransfer_Click);

            StatusStrip statusStrip = new StatusStrip();
            statusLabel = new ToolStripStatusLabel(_Text("Kein Gerät verbunden"));
            statusStrip.Items.Add(statusLabel);
            Controls.Add(statusStrip);

            // die Verbindung startet, wenn das Fenster gezeigt ist: erst dann bringt Invoker ihre Events in den UI-Thread
            Shown += (sender, e) =>
            {
                m_usbConnection = new USBConnectionManagement();
                m_usbConnection.AddSupportedDescription(DEVICE_DESCRIPTION);
                // Attached without Invoker, unlike the two events below; its handler touches no
                // controls and only fills the event arguments.
                m_usbConnection.ReadDeviceInfo += m_usbConnection_ReadDeviceInfo;
                m_usbConnection.DeviceListChanged += (s, args) => Sylelia.Utils.Invoker.Invoke(this, buildDeviceMenu);
                m_usbConnection.ConnectionChanged += (s, args) => Sylelia.Utils.Invoker.Invoke(this, usbConnectionChanged);
                // The sender wraps the connection and is published to the rest of the program as
                // the device request interface.
                m_deviceRequestSender = new DeviceRequestSender(m_usbConnection);
                MyApplication.DeviceRequestInterface = m_deviceRequestSender;
                // Rebuilt again now that the connection exists and may already list modules.
                buildDeviceMenu();
            };
            FormClosed += (sender, e) =>
            {
                // The request sender is closed before the stream and the connection it was built
                // on.
                m_deviceRequestSender.Close();
                if (m_usbConnection.UsbStream != null)
                    m_usbConnection.UsbStream.Close();
                m_usbConnection.Close();
            };
            // Runs before any connection exists, so the dropdown shows only the disabled "Kein
            // Gerät gefunden" entry, the separator and the three disabled actions.
            buildDeviceMenu();
        }

        /// <summary>
        /// Liest die Versionsinfo des Moduls (im Thread der USB-Verbindung)
        /// </summary>
        private void m_usbConnection_ReadDeviceInfo(object sender, EventArgs e)
        {
            ReadDeviceInfoEventArgs args = (ReadDeviceInfoEventArgs)e;
            DeviceVersionInfo info;
            // VersionInfo is left unset when reading fails.
            if (DeviceVersionHelper.ReadDeviceVersion(args.UsbStream, out info))
                args.VersionInfo = info;
        }

        /// <summary>
        /// Module der USB-Verbindung, dann Trennen, Info, Übertragen
        /// </summary>
        private void buildDeviceMenu()
        {
            menuDevice.DropDownItems.Clear();
            UsbDeviceInfo connected = (m_usbConnection != null) ? m_usbConnection.ConnectedDevice : null;
            // The connected module is listed first, checked and without a click handler, so
            // choosing it does nothing.
            if (connected != null)
                menuDevice.DropDownItems.Add(new ToolStripMenuItem(connected.ToString()) { Checked = true });
            if (m_usbConnection != null)
            {
                foreach (UsbDeviceInfo device in Sylelia.Utils.snapshot(m_usbConnection.DeviceList))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(device.ToString());
                    // Tag carries the device to menuDeviceModule_Click.
                    item.Tag = device;
                    item.Click += menuDeviceModule_Click;
                    menuDevice.DropDownItems.Add(item);
                }
            }
            // Example: two modules found and none connected gives two clickable entries, then the
            // separator, and Trennen stays disabled.
            if (menuDevice.DropDownItems.Count == 0)
                menuDevice.DropDownItems.Add(new ToolStripMenuItem(_Text("Kein Gerät gefunden")) { Enabled = false });
            menuDevice.DropDownItems.Add(new ToolStripSeparator());
            menuDevice.DropDownItems.AddRange(new ToolStripItem[] { menuDeviceDisconnect, menuDeviceInfo, menuDeviceTransfer });

            bool isConnected = (m_usbConnection != null) && m_usbConnection.IsConnected();
            // Trennen needs only a ConnectedDevice, while Info and Übertragen also need
            // IsConnected to return true.
            menuDeviceDisconnect.Enabled = (connected != null);
            menuDeviceInfo.Enabled = isConnected;
            menuDeviceTransfer.Enabled = isConnected;
        }

        /// <summary>
        /// Verbunden oder getrennt: der Firmware-Name wählt das Protokoll
        /// </summary>
        private void usbConnectionChanged()
        {
            buildDeviceMenu();
            UsbDeviceInfo device = m_usbConnection.ConnectedDevice;
            if (device != null && m_usbConnection.IsConnected())
            {
                // Information is cast to DeviceVersionInfo without a check, so it must hold one
                // whenever a device counts as connected.
                DeviceVersionInfo info = (DeviceVersionInfo)device.Information;
                statusLabel.Text = string.Format(_Text("Verbunden mit {0} ({1})"), device, info.DeviceNameString);

                string protocol = mainView.ProtocolDataSelector.ProtocolString;
                mainView.ProtocolDataSelector.DeviceNameString = info.DeviceNameString;
                // Setting DeviceNameString may change the selector's protocol; SelectProtocol runs
                // only when it did.
                if (mainView.ProtocolDataSelector.ProtocolString != protocol)
                    SelectProtocol(mainView.ProtocolDataSelector.ProtocolString);
            }
            else
            {
                statusLabel.Text = _Text("Kein Gerät verbunden");
            }
        }

        private void menuDeviceModule_Click(object sender, EventArgs e)
        {
            m_usbConnection.ConnectDevice((UsbDeviceInfo)((ToolStripMenuItem)sender).Tag);
        }

        private void menuDeviceDisconnect_Click(object sender, EventArgs e)
        {
            m_usbConnection.CloseDevice();
        }

        private void menuDeviceInfo_Click(object sender, EventArgs e)
        {
            using (Form dialog = new Form())
            {
                DetailsViewObjectList list = new DetailsViewObjectList();
                list.Dock = DockStyle.Fill;
                list.FullRowSelect = true;
                list.GridLines = true;
                list.Objects.Set(DataDisplayHelper.DeviceVersionInfoToDetails(m_usbConnection.ConnectedDevice));
                // Close is also the dialog's CancelButton, so Escape closes it as well; the using
                // block disposes the dialog and its controls.
                Button close = new Button { Text = _Text("Schließen"), Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dialog.Controls.Add(list);
                dialog.Controls.Add(close);
                dialog.CancelButton = close;
                dialog.Text = _Text("Geräte-Info");
                dialog.ClientSize = new Size(540, 280);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Schreibt die Konfiguration als KDF in das verbundene Modul
        /// </summary>
        private void menuDeviceTransfer_Click(object sender, EventArgs e)
        {
            // The KDF data is taken from mainView.WriteKdf at the moment of the click.
            KdfSender kdfSender = new KdfSender(mainView.WriteKdf(), this, m_usbConnection.UsbStream);
            kdfSender.TransferProgress += (s, args) => statusLabel.Text = string.Format("{0} ({1}%)", args.Text, args.Percent);
            kdfSender.TransferFailed += (s, args) =>
            {
                transferFinished(kdfSender, args.Text);
                MessageBox.Show(this, args.Text, _Text("Übertragen"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
            kdfSender.TransferSuccess += (s, args) =>
            {
                string text = string.Format(_Text("Die Konfiguration wurde übertragen ({0} Bytes)."), args.BytesWritten);
                transferFinished(kdfSender, text);
                MessageBox.Show(this, text, _Text("Übertragen"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            };
            // Disabled here and enabled again in transferFinished. The handlers above are attached
            // before Transfer is called, so its events reach them.
            menuDeviceTransfer.Enabled = false;
            kdfSender.Transfer();
        }

        private void transferFinished(KdfSender _kdfSender, string _text)
        {
            _kdfSender.Close();
            statusLabel.Text = _text;
            // Enabled again only if the module is still connected after the transfer.
            menuDeviceTransfer.Enabled = m_usbConnection.IsConnected();
        }

        #endregion
    }
}
