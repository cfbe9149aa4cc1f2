/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace ScoutConfig.ControlsExtensions.Views.Identity
{
    public class HexLongDriverTokenController
    {
    }
}
