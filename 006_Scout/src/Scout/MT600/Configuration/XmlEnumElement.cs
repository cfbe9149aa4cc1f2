/*
 * Pairs a name with a byte id. The constructor stores both through the public properties, which
 * callers can also change later.
 */
namespace Scout.MT600.Configuration
{
    public class XmlEnumElement
    {
        string _name;
        byte _id;

        public XmlEnumElement(string name, byte id)
        {
            this.Name = name;
            this.Id = id;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public byte Id
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
