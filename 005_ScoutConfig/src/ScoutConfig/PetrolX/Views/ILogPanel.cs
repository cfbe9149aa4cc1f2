/*
 * View contract through which callers open and close the log panel.
 */
namespace ScoutConfig.PetrolX.Views
{
    public interface ILogPanel
    {
        void OpenLogPanel();
        void CloseLogPanel();
    }
}
