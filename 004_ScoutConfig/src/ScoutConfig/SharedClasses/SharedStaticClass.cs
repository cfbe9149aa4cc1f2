namespace ScoutConfig.SharedClasses
{
	using System;
	using Telerik.Windows.Controls.GridView;
	using System.Windows.Controls;
	using System.Threading;
	using Scout.MT600.Configuration;
	using ScoutConfig.Terminal;
	using System.Windows;
	using System.Windows.Resources;
	using Microsoft.Win32;
	using System.IO;
	using System.Drawing;
	using GMap.NET.WindowsPresentation;
	using GMap.NET;
	using System.Drawing.Imaging;
	using ScoutConfig.Main.Properties;
	using Scout.MT600.Common.ErrorLog;
	using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;
	using GroupingEventAction = Telerik.Windows.Controls.GroupingEventAction;
	using Image = System.Drawing.Image;

	/// <summary>
	/// Class which has common functions for usage by several user controls
	/// </summary>
	public class SharedStaticClass
	{
		/// <summary>
		/// Sets the Text of control using both working and GUI threads
		/// </summary>
		/// <param name="txtBox">Control to set text</param>
		/// <param name="text"></param>
		public static void ThreadSetText(TextBlock txtBox, string text)
		{
			// Invoke blocks the calling worker thread until the UI thread has set the text.
			if (txtBox.Dispatcher.Thread == Thread.CurrentThread)
			{
				txtBox.Text = text;
			}
			else
			{		
				txtBox.Dispatcher.Invoke(
					new Action(
						() => txtBox.Text = text));
			}
		}

		/// <summary>
		/// Gets the device type string to group by device
		/// </summary>
		public static string GetTypeStringToGroupByDevice(ScoutDevice device)
		{
			return String.Format("{0}; {1}; {2}; {3}; {4}", device.Tip, device.SignatureSettings.HardwareVersion,
				device.SignatureSettings.BootloaderVersion, device.SignatureSettings.FirmwareVersion, device.SignatureSettings.BuildNum);
		}

		/// <summary>
		/// This is saving current device as profile
		/// </summary>
		/// <param name="currentDevice"></param>
		public static void SaveDeviceProfile(ScoutDevice currentDevice)
		{
			if (currentDevice == null)
				MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantFindDevice,
					Resources.SharedStaticClass_SaveDeviceProfile, MessageBoxButton.OK, MessageBoxImage.Exclamation);
			else
			{
				SaveFileDialog sfd = new SaveFileDialog();
				sfd.Title = Resources.SharedStaticClass_SaveDeviceProfile;
				sfd.Filter = Resources.SharedStaticClass_SaveDeviceProfile_FileType;
				// Colons are replaced because they are not allowed in Windows file names.
				sfd.FileName = string.Format("{0}_{1}", currentDevice.TypeAndVerCaption, currentDevice.Identificator.SerialId).Replace(':', '_');
				if (sfd.ShowDialog() != true)
					return;
				string path = sfd.FileName;
				// The old file is deleted first so that a locked or read-only file is reported
				// before anything is written.
				if (File.Exists(path))
				{
					try
					{
						File.Delete(path);
					}
					catch (Exception ex)
					{
						MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_CantDeleteFile + ex);
						return;
					}
				}

				using (FileStream fs = File.Create(path))
				{
					using (BinaryWriter bw = new BinaryWriter(fs))
					{
						WriteProfile(bw, currentDevice);
						bw.Close();
					}
					fs.Close();
				}
				MessageBox.Show(Resources.SharedStaticClass_SaveDeviceProfile_ProfileSaved, Resources.SharedStaticClass_SaveDeviceProfile,
					MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
		}

		public static void WriteProfile(BinaryWriter bw, ScoutDevice currentDevice)
		{
			byte[] config = currentDevice.GetConfigTable();
			byte[] wireTable = currentDevice.GetWireConfigTable();
			// The field order here is the file layout, so any reader must consume the same
			// sequence: marker, type, hardware and firmware versions, then each table.
			bw.Write(1); // magic number to identify file
			bw.Write(currentDevice.SignatureSettings.DeviceType);
			bw.Write(currentDevice.SignatureSettings.HardwareVersion);
			bw.Write(currentDevice.SignatureSettings.FirmwareVersion);
			// Lengths are written as 16 bits, so a table over 65535 bytes would get a truncated
			// length while all its bytes are still written, and a reader would lose its place.
			bw.Write((UInt16)config.Length);
			bw.Write(config);
			bw.Write((UInt16)wireTable.Length);
			bw.Write(wireTable);
			CalibrationTable calibrationTable = currentDevice.GetCalibrationTableFromWires();
			// The calibration table goes last with no length prefix, so a reader takes it from the
			// remaining bytes.
			bw.Write(calibrationTable.ToByteArray());
		}

		/// <summary>
		/// Return the Resource Image by device's working mode
		/// </summary>
		/// <param name="workMode">Device's working mode</param>
		public static byte[] GetImageByWorkMode(VirtualWorkMode workMode, decimal minuteDiff)
		{
			Uri uri = GetImagePathByWorkMode(workMode);
			if (uri != null)
			{
				StreamResourceInfo srInfo = Application.GetResourceStream(uri);
				if (srInfo == null) return null; // checking for NullReference
				// Only waiting-connection icons get the label, and only when some time has passed;
				// for example 2.5 is drawn as "2.5" in blue at pixel 6,15.
				if (workMode == VirtualWorkMode.WaitingConnection && minuteDiff > 0)
				{		// for waiting connection mode add timer to image
					Image image = Image.FromStream(srInfo.Stream);
					Graphics gr = Graphics.FromImage(image);
					gr.DrawString(minuteDiff.ToString("0.0"), new System.Drawing.Font("Arial", 12, System.Drawing.FontStyle.Bold), System.Drawing.Brushes.Blue, 6, 15);
					MemoryStream ms = new MemoryStream();
					Bitmap btm = image as Bitmap; 
					// Drawing already happened on the image, so a non-bitmap image returns null
					// rather than the unlabelled icon.
					if (btm == null) return null; // checking for InvalidCast
					btm.MakeTransparent();
					// Saved as TIFF to keep the transparency made in the previous step.
					btm.Save(ms, ImageFormat.Tiff);
					ms.Seek(0, SeekOrigin.Begin);
					byte[] bt = new byte[ms.Length];
					ms.Read(bt, 0, bt.Length);
					return bt;
				}
				else
				{
					byte[] bt = new byte[srInfo.Stream.Length];
					srInfo.Stream.Read(bt, 0, bt.Length);
					return bt;
				}
			}

			return null;
		}

		/// <summary>
		/// This returns the uri for Resource Image by device's working mode
		/// </summary>
		/// <param name="workMode">Device's working mode</param>
		public static Uri GetImagePathByWorkMode(VirtualWorkMode workMode)
		{
			Uri uri = null;
			switch (workMode)
			{
				case VirtualWorkMode.Off :
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/Std.png", UriKind.Relative);
					break;
				case VirtualWorkMode.Command :
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/Cmd.png", UriKind.Relative);
					break;
				case VirtualWorkMode.Work: 
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/Work.png", UriKind.Relative);
					break;
				case VirtualWorkMode.Slave: 
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/Slave.png", UriKind.Relative);
					break;
				case VirtualWorkMode.Calibration: 
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/Clb.png", UriKind.Relative);
					break;
				case VirtualWorkMode.Connected: 
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/StandbyS4.png", UriKind.Relative); 
					break;
				// Connected and waiting-connection use the same icon; only the drawn minute label
				// tells them apart.
				case VirtualWorkMode.WaitingConnection: 
					uri = new Uri("/TelerikGrouping/Resources/CurWorkDevice/StandbyS4.png", UriKind.Relative); 
					break;
			}
			// Any mode not listed gives null, which makes GetImageByWorkMode return null.
			return uri;
		}

		/// <summary>
		/// Initialize the maps, globalization by gmap.net
		/// </summary>
		public static void InitializeGMapPreferences()
		{
			try
			{
				switch (Thread.CurrentThread.CurrentUICulture.Name)
				{
					// The invariant culture has an empty name and maps to English; other cultures
					// besides ru-RU keep the current GMap language.
					case "":
						GMaps.Instance.Language = LanguageType.English;
						break;
					case "ru-RU":
						GMaps.Instance.Language = LanguageType.Russian;
						break;
				}
				GMaps.Instance.UseRouteCache = false;
				GMaps.Instance.UseGeocoderCache = false;
				GMaps.Instance.UsePlacemarkCache = false;
				GMaps.Instance.UseMemoryCache = true;
				// Tiles are fetched from the server and also cached, while only the memory cache
				// is on among the other caches.
				GMaps.Instance.Mode = AccessMode.ServerAndCache;
			}
			catch (Exception ex)
			{ 
				// Map setup errors are logged, not thrown, so startup continues with the library
				// defaults.
				ErrorLogClass.GetError.Invoke(ex);
			}
		}

		/// <summary>
		/// Shows or collapses the specified Grid View column when grouping Grid View 
		/// </summary>
		/// <param name="radgridview">Target Grid View for showing or collapsing</param>
		/// <param name="action">This sends to grouping event</param>
		/// <param name="dataMemberName">The Data Memeber Path of the collapsed column, which is observable</param>
		public static void ShowCollapseColumnWhenGrouping(GridViewDataControl radgridview, GroupingEventAction action, string dataMemberName)
		{
			if (radgridview == null)
				return;
			GridViewColumn column;
			switch (action)
			{
				// Placing a column into grouping hides it, since the group header already shows
				// its value.
				case GroupingEventAction.Place: // hide column when placing it to grouping
					foreach (var col in radgridview.Columns)
					{
						column = col as GridViewColumn;
						// Columns are matched by UniqueName, so dataMemberName must equal the
						// column's unique name, not only its binding path.
						if (column.UniqueName != dataMemberName)
							continue;
						column.IsVisible = false;
						break;
					}
					break;
				case GroupingEventAction.Remove: // show column when removing it from grouping
					foreach (var col in radgridview.Columns)
					{
						column = col as GridViewColumn;
						if (column.UniqueName != dataMemberName)
							continue;
						column.IsVisible = true;
						break;
					}
					break;
			}
		}
	}
}
