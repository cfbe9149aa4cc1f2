namespace ScoutConfig.SharedClasses {
    /// <summary>
    /// Represents a method that handles the <see cref="ExceptionOccured"/> event.
    /// </summary>
    /// <param name="ex">
    /// The exception that has occured.
    /// </param>
    public delegate void ErrorDelegate(System.Exception ex);
}
