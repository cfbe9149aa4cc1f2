using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Reflection;
using ScoutConfig.Main.Properties;

namespace ScoutConfig.Windows
{
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            // This must run first, because it creates the named labels that are set below.
            InitializeComponent();

            AssemblyName aName = Assembly.GetEntryAssembly().GetName();
            string versionText = String.Format(ScoutConfig.Main.Properties.Resources.AboutForm_Version, aName.Version);
            Title = String.Format(ScoutConfig.Main.Properties.Resources.AboutForm_About, ScoutConfig.Main.Properties.Resources.ConnectionTypeWindow_TerminalConfigurator);
            versionLabel.Text = versionText;

            Scout.MT600.Configuration.CapabilityDevicesList capabilityDevicesList =
                Scout.MT600.Configuration.CapabilityDevicesList.Instance;

            // The fallback applies to both null and empty document strings.
            scoutDataVersionLabel.Text = !String.IsNullOrEmpty(capabilityDevicesList.DocumentVersion)
               ? capabilityDevicesList.DocumentVersion : "None";

            scoutDataDateLabel.Text = !String.IsNullOrEmpty(capabilityDevicesList.DocumentDate) 
                ? capabilityDevicesList.DocumentDate : "None";

            canBaseVersion.Text = !String.IsNullOrEmpty(Scout.MT600.Configuration.CustomParameterTypes.CanBaseParameter.DocumentVersion)
                ? Scout.MT600.Configuration.CustomParameterTypes.CanBaseParameter.DocumentVersion : "None";

            canBaseDate.Text = !String.IsNullOrEmpty(Scout.MT600.Configuration.CustomParameterTypes.CanBaseParameter.DocumentDate) 
                ? Scout.MT600.Configuration.CustomParameterTypes.CanBaseParameter.DocumentDate : "None";
            // The year comes from the local clock each time the dialog opens.
            aboutCopyrightText.Text = String.Format(ScoutConfig.Main.Properties.Resources.About_CopyrightText, DateTime.Now.Year);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's URI string is passed as the file to start, and marking the event handled
            // stops any further navigation handling.
            Process.Start(new ProcessStartInfo(((Hyperlink)sender).NavigateUri.ToString()));
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
