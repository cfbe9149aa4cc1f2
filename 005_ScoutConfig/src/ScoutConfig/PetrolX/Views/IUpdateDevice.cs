/*
 * Exposes an update command, taking a byte parameter, for a view to bind.
 */
using ScoutConfig.Common.MVVM;

namespace ScoutConfig.PetrolX.Views
{
    public interface IUpdateDevice
    {
        DelegateCommand<byte> UpdateCommand { get; }

    }
}
