/*
 * Lets the user choose how to reach terminals: a local serial port, a server profile, or virtual
 * mode. It builds the matching IConfigurationTransport, hands it to a new MainWindow and closes
 * itself. Preferences are loaded from the default file in the constructor, changed in place by
 * bindings, the OK handler and the settings dialog, shared with MainWindow, and written back when
 * this window closes. The radio buttons drive ChangeGrids, which shows the local or the server
 * settings panel, and showing the local panel refreshes the port list.
 */
namespace ScoutConfig.Windows
{
	using Scout.MT600.Configuration;
	using ScoutConfig;
	using ScoutConfig.SharedClasses;
	using ScoutConfig.Transport.Transport;
	using ScoutConfig.Transport.Transport.ServerSettings;
	using System;
	using System.Globalization;
	using System.IO.Ports;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	public partial class ConnectionTypeWindow : Window
	{
		private IConfigurationTransport configTransport;
		private readonly MainAppPreferences preferences;
		private MainWindow mainWindow;
		private object syncRoot;

		public ConnectionTypeWindow()
		{
			this.syncRoot = new object();
			this.preferences = MainAppPreferences.ReadFromDefaultFile();
			this.InitializeComponent();
			CapabilityDevicesList instance = CapabilityDevicesList.Instance;
			// Both Checked and Unchecked are wired so the panels follow every radio change,
			// including the unchecking of the previous choice.
			this.rbLocal.Checked += new RoutedEventHandler(this.ConnectionType_CheckedChanged);
			this.rbLocal.Unchecked += new RoutedEventHandler(this.ConnectionType_CheckedChanged);
			this.rbServer.Checked += new RoutedEventHandler(this.ConnectionType_CheckedChanged);
			this.rbServer.Unchecked += new RoutedEventHandler(this.ConnectionType_CheckedChanged);
			this.rbVirtual.Checked += new RoutedEventHandler(this.ConnectionType_CheckedChanged);
			this.rbVirtual.Unchecked += new RoutedEventHandler(this.ConnectionType_CheckedChanged);
			this.cmbServerProfiliesList.ItemsSource = this.preferences.ServersProfilies;
			// SelectedItem binds two-way by default, so choosing a profile writes straight into
			// preferences.DefaultServerProfile, which btnOK_Click later checks for null.
			this.cmbServerProfiliesList.SetBinding(Selector.SelectedItemProperty, new System.Windows.Data.Binding("DefaultServerProfile") { Source = this.preferences });
			this.cmbServerProfiliesList.DisplayMemberPath = "Name";
			// Restores the last used connection type; any unrecognised value falls back to Server.
			switch (this.preferences.DefaultConnectionType)
			{
				case MainAppPreferences.ConnectionType.Server:
					this.rbServer.IsChecked = true;
					this.rbServer.Focus();
					break;

				case MainAppPreferences.ConnectionType.Local:
					this.rbLocal.IsChecked = true;
					this.rbLocal.Focus();
					break;

				case MainAppPreferences.ConnectionType.Virtual:
					this.rbVirtual.IsChecked = true;
					this.rbVirtual.Focus();
					break;

				default:
					this.rbServer.IsChecked = true;
					this.rbServer.Focus();
					break;
			}
			// Item order matters: btnOK_Click maps SelectedIndex 0 to handshake 0 and index 1 to
			// handshake 2, so inserting an entry here shifts that mapping.
			this.cmbHandshakes.Items.Add(Properties.Resources.ConnTypeWindow_HandshakesNone);
			this.cmbHandshakes.Items.Add(Properties.Resources.ConnTypeWindow_HandshakesRtsCts);
			this.cmbHandshakes.SelectedIndex = 0;
			// Called directly because setting IsChecked on a button that is already checked raises
			// no Checked event.
			this.ChangeGrids();
			ErrorLogClass.GetError += new ErrorDelegate(ConnectionTypeWindow.Libraries_OnError);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void btnEditServerProfilies_Click(object sender, RoutedEventArgs e)
		{
			SettingsWindow window = new SettingsWindow(this.preferences);
			window.ShowDialog();
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			bool? isChecked;
			int handshake;
			byte portNumber;
			isChecked = this.rbLocal.IsChecked;
			// The nullable is true only when the button is checked; false and null both fall
			// through to the next connection type.
			if (isChecked.GetValueOrDefault() && isChecked.HasValue)
			{
				this.preferences.DefaultComPort = this.cmbPortList.Text;
				this.preferences.DefaultConnectionType = MainAppPreferences.ConnectionType.Local;
				handshake = 0;
				switch (this.cmbHandshakes.SelectedIndex)
				{
					case 0:
						handshake = 0;
						break;

					case 1:
						handshake = 2;
						break;

					default:
						handshake = 0;
						break;
				}
				// The port number comes from lowercasing the name and stripping "com". "COM12"
				// gives 12, so with RTS/CTS selected a message is shown and the window stays open.
				// "COM3" gives 3 and proceeds, and a name that does not parse as a byte also
				// proceeds.
				if ((handshake == 2) && (byte.TryParse(this.cmbPortList.Text.ToLower().Replace("com", ""), out portNumber) && (portNumber > 9)))
				{
					MessageBox.Show(Properties.Resources.ConnTypeWindow_RTSCTS_not_supports, Properties.Resources.AppName, MessageBoxButton.OK);
				}
				else
				{
					// The handshake value is passed as a byte, together with a flag that is true
					// only for the RTS/CTS choice.
					this.configTransport = new LocalConnect(this.cmbPortList.Text, (byte) handshake, handshake == 2);
					MainWindow window = new MainWindow(this.preferences);
					window.ConfigTransport = this.configTransport;
					window.Show();
					// Closing raises Window_Closed, which saves the port and connection type just
					// set.
					this.Close();
				}
			}
			else
			{
				isChecked = this.rbServer.IsChecked;
				if (isChecked.GetValueOrDefault() && isChecked.HasValue)
				{
					// Without a selected profile nothing is created, the user is asked to pick
					// one, and the window stays open.
					if (this.preferences.DefaultServerProfile == null)
					{
						MessageBox.Show(Properties.Resources.ConnTypeWindow_SelectServerProfileAndSettings, Properties.Resources.ConnTypeWindow_ServerProfileChecking, MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
					else
					{
						this.preferences.DefaultConnectionType = MainAppPreferences.ConnectionType.Server;
						this.mainWindow = new MainWindow(this.preferences);
						// Both transports take the same host, port as a string, login, password
						// and network settings; only the server version flag decides which class
						// is used.
						if (this.preferences.DefaultServerProfile.IsServerVersion4)
						{
							this.configTransport = new ScoutAppServerConnect(this.preferences.DefaultServerProfile.Host, this.preferences.DefaultServerProfile.Port.ToString(), this.preferences.DefaultServerProfile.Login, this.preferences.DefaultServerProfile.Password, this.preferences.NetworkSettings);
						}
						else
						{
							this.configTransport = new ServerConnect(this.preferences.DefaultServerProfile.Host, this.preferences.DefaultServerProfile.Port.ToString(), this.preferences.DefaultServerProfile.Login, this.preferences.DefaultServerProfile.Password, this.preferences.NetworkSettings);
						}
						this.mainWindow.ConfigTransport = this.configTransport;
						this.mainWindow.Show();
						this.Close();
					}
				}
				else
				{
					isChecked = this.rbVirtual.IsChecked;
					if (isChecked.GetValueOrDefault() && isChecked.HasValue)
					{
						// The virtual choice opens MainWindow without assigning any
						// ConfigTransport.
						this.preferences.DefaultConnectionType = MainAppPreferences.ConnectionType.Virtual;
						this.mainWindow = new MainWindow(this.preferences);
						this.mainWindow.Show();
						this.Close();
					}
					else
					{
						MessageBox.Show(Properties.Resources.ConnectionTypeWindow_CheckConnectionType, Properties.Resources.ConnectionTypeWindow_ConnectTypeChecking, MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
				}
			}
		}

		/// <summary>
		/// Shows the local panel for Local and the server panel for Server, and hides both for
		/// Virtual or no selection. Each visibility is written only when it differs, and is skipped
		/// while a panel is null.
		/// </summary>
		private void ChangeGrids()
		{
			bool? isChecked = this.rbLocal.IsChecked;
			if (isChecked.GetValueOrDefault() && isChecked.HasValue)
			{
				if ((this.grbLocalPreferences != null) && (this.grbLocalPreferences.Visibility != Visibility.Visible))
				{
					this.grbLocalPreferences.Visibility = Visibility.Visible;
				}
				if ((this.grbServerPreferences != null) && (this.grbServerPreferences.Visibility != Visibility.Collapsed))
				{
					this.grbServerPreferences.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				isChecked = this.rbServer.IsChecked;
				if (isChecked.GetValueOrDefault() && isChecked.HasValue)
				{
					if ((this.grbLocalPreferences != null) && (this.grbLocalPreferences.Visibility != Visibility.Collapsed))
					{
						this.grbLocalPreferences.Visibility = Visibility.Collapsed;
					}
					if ((this.grbServerPreferences != null) && (this.grbServerPreferences.Visibility != Visibility.Visible))
					{
						this.grbServerPreferences.Visibility = Visibility.Visible;
					}
				}
				else
				{
					if ((this.grbLocalPreferences != null) && (this.grbLocalPreferences.Visibility != Visibility.Collapsed))
					{
						this.grbLocalPreferences.Visibility = Visibility.Collapsed;
					}
					if ((this.grbServerPreferences != null) && (this.grbServerPreferences.Visibility != Visibility.Collapsed))
					{
						this.grbServerPreferences.Visibility = Visibility.Collapsed;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the port combo from SerialPort.GetPortNames while trying to keep the preferred
		/// port selected.
		/// </summary>
		private void ComPortList()
		{
		    try
		    {
		        if (this.cmbPortList != null)
		        {
		            // Tag holds the port to reselect: the saved default, or, when that is empty,
		            // whatever text the combo currently shows.
		            this.cmbPortList.Tag = (this.preferences.DefaultComPort != string.Empty) ? this.preferences.DefaultComPort : this.cmbPortList.Text;
		            this.cmbPortList.Items.Clear();
		        }
		        string[] portNames = SerialPort.GetPortNames();
		        foreach (var portName in portNames)
		        {
		            if (this.cmbPortList != null)
		            {
		                this.cmbPortList.Items.Add(portName);
		            }
		        }
		        if (this.cmbPortList != null)
		        {
		            // The preferred port is selected if it was found; otherwise the first port is
		            // chosen, or empty text when there are none. For example, a preferred "COM4"
		            // with ports COM1 and COM3 selects COM1.
		            if (this.cmbPortList.Items.Cast<object>().Any(item => item.ToString() == (string)this.cmbPortList.Tag))
		            {
		                this.cmbPortList.Text = (string)this.cmbPortList.Tag;
		            }
		            else
		            {
		                this.cmbPortList.Text = (this.cmbPortList.Items.Count > 0) ? this.cmbPortList.Items[0].ToString() : "";
		            }
		        }
		    }
		    catch (Exception ex)
		    {
		        // Any failure while listing ports is passed to ErrorLogClass instead of
		        // propagating out of the UI event.
		        ErrorLogClass.OnGetError(ex);
		    }
		}

		private void ConnectionType_CheckedChanged(object sender, RoutedEventArgs e)
		{
			this.ChangeGrids();
		}

		private static void Libraries_OnError(Exception ex)
		{
		}

		private void btnUpdateComPortList_Click(object sender, RoutedEventArgs e)
		{
			this.ComPortList();
		}

		private void cmbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox box = sender as ComboBox;
			// Only a CultureInfo value changes the culture; any other selection is ignored.
			if ((box != null) && (box.SelectedValue is CultureInfo))
			{
				App.SetCurrentCulture((CultureInfo) box.SelectedValue);
			}
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// Saves every change made to the shared preferences, whether the window closes through
			// OK or through the close button.
			this.preferences.WriteToDefaultFile();
			// Detaches the static handler added in the constructor, keeping subscriptions balanced
			// across instances of this window.
			ErrorLogClass.GetError -= new ErrorDelegate(ConnectionTypeWindow.Libraries_OnError);
		}

		private void ConfirmSelection(object sender, RoutedEventArgs e)
		{
			this.btnOK_Click(sender, e);
		}

		private void grbLocalPreferences_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Refreshes the ports each time the local panel becomes visible, so choosing Local
			// always shows the current list.
			if ((e.NewValue is bool) && ((bool) e.NewValue))
			{
				this.ComPortList();
			}
		}
	}
}
