/*
 * Holds the id, name and tip of a wire group as plain values, with no change notification.
 */
namespace Scout.MT600.Configuration
{
    public class WireGroup
    {
        byte id;
        string name;
        string tip;

        public byte Id
        {
            get { return id; }
            set { this.id = value; }
        }
        public string Name
        {
            get { return name; }
            set { this.name = value; }
        }
        public string Tip
        {
            get { return tip; }
            set { this.tip = value; }
        }
    }

}
