/*
 * Applies the same sixteen-entry AinChannelInfo trim to one profile. The profile is given either
 * as a file path ending in "profile" or as XML text starting with "<". A file is rewritten in
 * place and an empty string is returned. Text is parsed, and the trimmed XML comes back as a
 * string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Scout.Common.ProfileRepairer
{
    internal class VehicleProfileRepairer : Repairer
    {
        private readonly string _path = string.Empty;
        private readonly string _xml = string.Empty;

        public VehicleProfileRepairer(string criterion)
        {
            if (criterion.EndsWith("profile"))
            {
                _path = criterion;
            }

            // A string that both starts with "<" and ends with "profile" sets both fields. In that
            // case Repair treats it as text, because it branches only on whether _xml is empty.
            if (criterion.StartsWith("<"))
            {
                _xml = criterion;
            }
        }

        public override string Repair()
        {
            var xmlString = string.Empty;
            XDocument doc = _xml == string.Empty ? XDocument.Load(_path) : XDocument.Parse(_xml);            

            if (doc.Root != null)
            {                
                ParseProfile(doc);                
            }

            if (_xml == string.Empty)
            {
                doc.Save(_path);
            }
            else
            {
                xmlString = doc.ToString();
            }

            return xmlString;
        }

        private void ParseProfile(XDocument file )
        {
            // The root must have a Sensors child; otherwise Element returns null and this throws
            // NullReferenceException.
            var sensorBases = file.Root.Element("Sensors").Descendants("SensorBase").Where(item => item.Element("Options") != null).ToList();

            foreach (XElement seBase in sensorBases)
            {
                XElement aiCollection = seBase.Element("Options").Element("AinCollection");
                if (aiCollection == null)
                    continue;

                var removes =
                    aiCollection.Elements("AinChannelInfo").Skip(16).ToList();
                removes.ForEach(i => i.Remove());
            }
        }
    }
}
