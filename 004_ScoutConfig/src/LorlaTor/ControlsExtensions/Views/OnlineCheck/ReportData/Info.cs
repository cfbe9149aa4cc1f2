/*
 * Plain name and value pair used as one row in the report blocks.
 */
namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class Info
    {
        private string _name;
        private string _value;

        public string Name { get => _name; set => _name = value; }
        public string Value { get => _value; set => _value = value; }
    }
}
