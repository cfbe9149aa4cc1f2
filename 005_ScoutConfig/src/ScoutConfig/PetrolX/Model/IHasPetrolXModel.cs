namespace ScoutConfig.PetrolX.Model
{
    /// <summary>
    /// Интерфейс для объектов имеющих <see cref="PetrolXModel"/>
    /// </summary>
    public interface IHasPetrolXModel
    {
        /// <summary>
        /// Возвращает ссылку на <see cref="PetrolXModel"/>
        /// </summary>
        /// <returns></returns>
        PetrolXModel GetPetrolXModel();
    }
}
