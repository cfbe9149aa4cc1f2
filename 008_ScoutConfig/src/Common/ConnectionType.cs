namespace ScoutConfig.Common
{
    /// <summary>
    /// The kinds of connection the login window offers. The numbers are stored in the settings
    /// file, so the first three keep the values of the older preferences.
    /// </summary>
    public enum ConnectionType : byte
    {
        Local = 0,
        Server = 1,
        Virtual = 2,
        ScoutAppServer = 3,
        PetrolX = 4
    }
}
