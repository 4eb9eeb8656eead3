using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;

namespace CustomWindow
{
    /// <summary>
    /// The setup's custom action: its install step shows the role dialog, which writes the config
    /// files into the "targetdir" folder that the setup passes in the context.
    /// </summary>
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            using (Form1 form = new Form1(Context))
            {
                form.ShowDialog();
            }
        }
    }
}
