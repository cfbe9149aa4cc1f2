namespace ScoutConfig.Windows
{
	using Scout.MT600.Configuration;
	using System;
	using System.Diagnostics;
	using System.Reflection;
	using System.Windows;
	using System.Windows.Documents;
	using System.Windows.Navigation;

	public partial class AboutWindow : Window
	{
		public AboutWindow()
		{
			this.InitializeComponent();
			AssemblyName name = Assembly.GetExecutingAssembly().GetName();
			string str = string.Format(Properties.Resources.AboutForm_Version, name.Version);
			this.Title = string.Format(Properties.Resources.AboutForm_About, Properties.Resources.ConnectionTypeWindow_TerminalConfigurator);
			this.versionLabel.Text = str;
			this.labelCopyright.Text = this.AssemblyCopyright;
			CapabilityDevicesList instance = CapabilityDevicesList.Instance;
			// Each document field falls back to "-" when it is null or empty, so an absent value
			// shows a dash rather than a blank label.
			this.scoutDataVersionLabel.Text = !string.IsNullOrEmpty(instance.DocumentVersion) ? instance.DocumentVersion : "-";
			this.scoutDataDateLabel.Text = !string.IsNullOrEmpty(instance.DocumentDate) ? instance.DocumentDate : "-";
			this.canBaseVersion.Text = !string.IsNullOrEmpty(CustomParameterTypes.CanBaseParameter.DocumentVersion) ? CustomParameterTypes.CanBaseParameter.DocumentVersion : "-";
			this.canBaseDate.Text = !string.IsNullOrEmpty(CustomParameterTypes.CanBaseParameter.DocumentDate) ? CustomParameterTypes.CanBaseParameter.DocumentDate : "-";
		}

		public string AssemblyCopyright
		{
			get
			{
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				return attributes.Length == 0 ? "" : ((AssemblyCopyrightAttribute) attributes[0]).Copyright;
			}
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			string uri = ((Hyperlink) sender).NavigateUri.ToString();
			Process.Start(new ProcessStartInfo(uri));
			// Marking the event handled stops the hyperlink from also trying in-window navigation
			// after the URI has been passed to Process.Start.
			e.Handled = true;
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
