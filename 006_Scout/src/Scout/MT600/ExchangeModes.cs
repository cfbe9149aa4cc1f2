namespace Scout.MT600
{
    /// <summary>
    /// Режим обмена данными МТ-600 с компьютером
    /// </summary>
    public enum ExchangeModes : byte
    {
        /// <summary>
        /// Открытое общение
        /// </summary>
        NotEncrypted = 0x00,
        /// <summary>
        /// Шифрованный обмен
        /// </summary>
        Encrypted = 0x01
    }
}
