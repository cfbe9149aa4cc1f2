namespace ScoutConfig
{
	using System;
	using System.Xml;
	using System.Xml.XPath;
	using System.ComponentModel;

	/// <summary>
	/// Serializable profile of MT600 server for tcp-connection
	/// </summary>
	public class ServerProfile : INotifyPropertyChanged
	{
		/// <summary>
		/// New server profile
		/// </summary>
		/// <param name="name">Server name in profile item</param>
		/// <param name="ip">Server ip</param>
		/// <param name="port">Server port</param>
		/// <param name="login">User login</param>
		/// <param name="password">User password</param>
		public ServerProfile(string name, string ip, int port, string login, string password)
		{
			this.Name = name;
			Host = ip;
			Port = port;
			Login = login;
			Password = password;
		}

		/// <summary>
		/// New empty server profile with the given name
		/// </summary>
		/// <param name="name">Server name in profile item</param>
		public ServerProfile(string name)
			: this(name, "", 0, "", "")
		{
		}

		/// <summary>
		/// New server profile by XPath navigated Xml-item
		/// </summary>
		/// <param name="nav">Xpath Nav</param>
		public ServerProfile(XPathNavigator nav)
		{
			// Missing attributes come back as empty strings rather than null, so text properties
			// are never null after loading.
			Name = nav.GetAttribute("name", "");
			Host = nav.GetAttribute("ip", "");
			// Throws if the port attribute is missing or not an integer, so every stored
			// Connection element must carry a numeric port.
			Port = int.Parse(nav.GetAttribute("port", ""));
			Login = nav.GetAttribute("login", "");
			Password = nav.GetAttribute("password", "");
			string isVer4 = nav.GetAttribute("IsServerVersion4", "");
			// A missing or unparsable attribute leaves the profile marked as not version 4, so
			// older files without this attribute still load.
			if (!Boolean.TryParse(isVer4, out _IsServerVersion4))
			{
				IsServerVersion4 = false; //default
			}
		}

		/// <summary>
		/// Named of the profile - for user viewing
		/// </summary>
		public string Name
		{
			get { return _Name; }
			set 
			{ 
				_Name = value;
				OnPropertyChanged("Name");
			}
		}
		private string _Name;

		public string Host
		{
			get { return _Host; }
			set 
			{
				_Host = value;
				OnPropertyChanged("Host");
			}
		}
		private string _Host;

		public int Port
		{
			get { return _Port; }
			set 
			{
				_Port = value;
				OnPropertyChanged("Port");
			}
		}
		private int _Port;

		public string Login
		{
			get { return _Login; }
			set 
			{
				_Login = value;
				OnPropertyChanged("Login");
			}
		}
		private string _Login;

		public string Password
		{
			get { return _Password; }
			set 
			{
				_Password = value;
				OnPropertyChanged("Password");
			}
		}
		private string _Password;

		public bool IsServerVersion4
		{
			get { return _IsServerVersion4; }
			set 
			{
				_IsServerVersion4 = value;
				OnPropertyChanged("IsServerVersion4");
			}
		}
		private bool _IsServerVersion4;

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the handler first avoids a race if the last subscriber detaches between the
			// check and the call.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		/// <summary>
		/// Serialize this
		/// </summary>
		/// <param name="xmlw">the writer</param>
		public void AddSeriaizeBlock(XmlWriter xmlw)
		{
			// Attribute names must match those read by the XPathNavigator constructor, or saved
			// profiles will not load back.
			xmlw.WriteStartElement("Connection");

			xmlw.WriteStartAttribute("name");
			xmlw.WriteValue(Name);
			xmlw.WriteEndAttribute();

			xmlw.WriteStartAttribute("ip");
			xmlw.WriteValue(Host);
			xmlw.WriteEndAttribute();

			xmlw.WriteStartAttribute("port");
			xmlw.WriteValue(Port);
			xmlw.WriteEndAttribute();

			xmlw.WriteStartAttribute("login");
			xmlw.WriteValue(Login);
			xmlw.WriteEndAttribute();

			xmlw.WriteStartAttribute("password");
			xmlw.WriteValue(Password);
			xmlw.WriteEndAttribute();

			xmlw.WriteStartAttribute("IsServerVersion4");
			// Written as lowercase true or false, which Boolean.TryParse accepts when reading
			// back.
			xmlw.WriteValue(IsServerVersion4);
			xmlw.WriteEndAttribute();

			xmlw.WriteEndElement();
		}
	}
}
