/*
 * Builds a page with boxes for address, command and data and a Write button. A click parses the
 * command and data and passes them, with the raw address text, to SusiHardwareController.WriteI2C.
 * The status label then shows either a summary or the error message. The constructor starts the
 * hardware itself and records whether the I2C connection was found.
 */
using System;
using System.Windows.Forms;

namespace Susi4.Plugin
{
    // The plug-in's page: writes a byte to a device on the I2C bus.
    public class ctlMain : UserControl
    {
        public bool Available { get; private set; }

        private TextBox txtAddress = new TextBox { Name = "txtAddress" };
        private TextBox txtCommand = new TextBox { Name = "txtCommand" };
        private TextBox txtData = new TextBox { Name = "txtData" };
        private Button btnWrite = new Button { Name = "btnWrite", Text = "Write" };
        private Label lblStatus = new Label { Name = "lblStatus", AutoSize = true };

        public ctlMain()
        {
            SusiHardwareController.InitializeHardware();
            Available = SusiHardwareController.ConexaoI2C;

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] {
                new Label { Text = "Address (hex)" }, txtAddress,
                new Label { Text = "Command" }, txtCommand,
                new Label { Text = "Data (0-255)" }, txtData,
                btnWrite, lblStatus });
            Controls.Add(panel);
            btnWrite.Click += btnWrite_Click;
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            try
            {
                // char.Parse needs exactly one character, so "A" becomes 'A' (0x41), while an
                // empty or longer entry throws FormatException into the catch.
                char command = char.Parse(txtCommand.Text);
                byte data = byte.Parse(txtData.Text);
                SusiHardwareController.WriteI2C(txtAddress.Text, command, data);
                lblStatus.Text = string.Format("Wrote {0} to device {1}, command '{2}'", data, txtAddress.Text, command);
            }
            catch (Exception ex)
            {
                // Any parse or write failure, including an address WriteI2C rejects, only changes
                // the status text here.
                lblStatus.Text = ex.Message;
            }
        }
    }
}
