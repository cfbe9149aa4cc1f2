/*
 * Holds proxy settings (an enabled flag, host, port, login and password) and raises
 * PropertyChanged from every setter, even when the value is unchanged. A new instance starts
 * disabled with port 0, an empty login and password, and a host taken from the same string lookup
 * the setters use for property names.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using vSk26VJY2S419ugLd3;

namespace ScoutConfig.Transport.Transport.ServerSettings
{
  public class NetworkSettings : ICloneable, IProxySettings, INotifyPropertyChanged
  {
    private bool _enabled;
    private int _proxyPort;
    private string _proxyLogin;
    private string _proxyPassword;
    private string _proxyHost;

    public bool Enabled
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _enabled;
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        _enabled = value;
        // Each setter stores the value before notifying, so a handler that reads the property sees
        // the new value.
        OnPropertyChanged(Os0f26Nk4Uj9n0oqsW.MoskxlilI6(5844));
      }
    }

    public string ProxyHost
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _proxyHost;
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        _proxyHost = value;
        OnPropertyChanged(Os0f26Nk4Uj9n0oqsW.MoskxlilI6(5862));
      }
    }

    public int ProxyPort
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _proxyPort;
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        _proxyPort = value;
        OnPropertyChanged(Os0f26Nk4Uj9n0oqsW.MoskxlilI6(5884));
      }
    }

    public string ProxyLogin
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _proxyLogin;
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        _proxyLogin = value;
        OnPropertyChanged(Os0f26Nk4Uj9n0oqsW.MoskxlilI6(5906));
      }
    }

    public string ProxyPassword
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get => _proxyPassword;
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        _proxyPassword = value;
        OnPropertyChanged(Os0f26Nk4Uj9n0oqsW.MoskxlilI6(5930));
      }
    }

    /// <summary>
    /// The setters notify here too, but no handler can be attached yet, so OnPropertyChanged
    /// returns early.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public NetworkSettings()
    {
      ProxyHost = Os0f26Nk4Uj9n0oqsW.MoskxlilI6(5960);
      ProxyLogin = "";
      ProxyPassword = "";
    }

    /// <summary>
    /// MemberwiseClone also copies the PropertyChanged delegate field, so handlers attached to the
    /// original are attached to the copy as well.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Clone() => MemberwiseClone();

    public event PropertyChangedEventHandler PropertyChanged;

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void OnPropertyChanged(string propertyName)
    {
      // Copying the delegate to a local keeps the null check and the call on the same handler list
      // if another thread removes a handler in between.
      PropertyChangedEventHandler changed = PropertyChanged;
      if (changed == null)
        return;
      changed(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
