// Stand-in for the host program that loads plug-ins: its plug-in base class and its settings.
using System.Windows.Forms;

namespace Susi4.ServiceController
{
    public class SusiPluginTemplate
    {
        protected string myName;
        protected UserControl myMainInterface;
        protected bool myEnable = true;

        public SusiPluginTemplate(string path)
        {
        }

        public string Name { get { return myName; } }
        public UserControl MainInterface { get { return myMainInterface; } }
        public bool Enable { get { return myEnable; } }

        // The host calls it once the plug-in is made.
        public virtual void OnCreate()
        {
        }
    }

    public static class Host
    {
        public static class Config
        {
            // Hides the I2C bus; the host sets it before it makes the plug-in.
            public static bool HideIIC;
        }
    }
}
