namespace ScoutConfig.Transport.Transport.ServerSettings
{
    /// <summary>
    /// Proxy settings. ProxyPort is a plain int with no range enforced here, and the login and
    /// password are held as plain strings.
    /// </summary>
    public interface IProxySettings
    {
        /// <summary>
        /// Используется ли прокси сервер
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Прокси сервер
        /// </summary>
        string ProxyHost { get; set; }

        /// <summary>
        /// Порт прокси сервера
        /// </summary>
        int ProxyPort { get; set; }

        /// <summary>
        /// Логин на прокси сервере
        /// </summary>
        string ProxyLogin { get; set; }

        /// <summary>
        /// Пароль на прокси сервере
        /// </summary>
        string ProxyPassword { get; set; }
    }
}
