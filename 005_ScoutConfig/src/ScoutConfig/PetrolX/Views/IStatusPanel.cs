/*
 * View contract for status text, with an optional help page, and a nullable progress value.
 */
namespace ScoutConfig.PetrolX.Views
{
    public interface IStatusPanel
    {
        void SetStatusText(string statusText, HelpPageType? pageType=null);
        void SetProgresBarValue(double? value);
    }
}
