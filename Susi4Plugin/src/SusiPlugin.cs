/*
 * Defines an "I2C" plugin whose main interface is a ctlMain; OnCreate disables it when the host
 * config hides it or the control is unavailable.
 */
using Susi4.ServiceController;

namespace Susi4.Plugin
{
    public class SusiPlugin : SusiPluginTemplate
    {  
        public SusiPlugin(string path) : base(path)
        {
            myName = "I2C";
            
            myMainInterface = new ctlMain();
        }

        public override void OnCreate()
        {
            // The config check returns early, so the control's availability is only queried when
            // the plugin isn't hidden.
            if (Host.Config.HideIIC) { myEnable = false; return; }
            ctlMain myctl = MainInterface as ctlMain;
            if (!myctl.Available) myEnable = false;
        }
    }
}
