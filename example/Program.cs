/*
 * Starts the board and prints its detection flags and the joystick flag. It then acts as the host:
 * it sets the I2C hiding setting from the arguments, makes and creates the plug-in, and shows its
 * page in a window only if the plug-in reports itself enabled.
 */
using System;
using System.Windows.Forms;
using Susi4.Plugin;
using Susi4.ServiceController;

// Plays the callers' part: a program that starts the board, and the host that loads the I2C plug-in.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        SusiHardwareController.InitializeHardware();
        Console.WriteLine("SUSI {0}, ConexaoI2C {1}, GPIO {2}, PIN {3}", SusiHardwareController.SUSI,
            SusiHardwareController.ConexaoI2C, SusiHardwareController.GPIO, SusiHardwareController.PIN);
        Console.WriteLine("FlagJoyStick {0}", SusiHardwareController.FlagJoyStick());

        // This is set before the plug-in is made, as the host does; an exact "hide-iic" argument
        // leaves the plug-in disabled.
        Host.Config.HideIIC = Array.IndexOf(args, "hide-iic") >= 0;
        SusiPlugin plugin = new SusiPlugin(AppDomain.CurrentDomain.BaseDirectory);
        plugin.OnCreate();
        Console.WriteLine("{0} plug-in {1}", plugin.Name, plugin.Enable ? "enabled" : "disabled");
        if (!plugin.Enable)
            return;
        Form form = new Form { Text = plugin.Name };
        plugin.MainInterface.Dock = DockStyle.Fill;
        form.Controls.Add(plugin.MainInterface);
        Application.Run(form);
    }
}
