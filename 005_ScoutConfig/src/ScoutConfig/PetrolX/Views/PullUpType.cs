namespace ScoutConfig.PetrolX.Views
{
    /// <summary>
    /// Положение переключателя "Включение прдтягивающего резистора"
    /// </summary>
    public enum PullUpType : byte 
    {
        /// <summary>
        /// Выкл
        /// </summary>
        Off = 0, 

        /// <summary>
        ///  Вкл
        /// </summary>
        On = 1
    }
}
