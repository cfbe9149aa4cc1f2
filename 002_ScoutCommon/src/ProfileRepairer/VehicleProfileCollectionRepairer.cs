/*
 * Trims every AinChannelInfo list in a file of device profiles down to its first sixteen entries.
 * It then saves the file in place and returns an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Scout.Common.ProfileRepairer
{
    internal class VehicleProfileCollectionRepairer : Repairer
    {
        private readonly string _path;

        public VehicleProfileCollectionRepairer(string path)
        {
            _path = path;
        }

        public override string Repair()
        {
            XDocument doc = XDocument.Load(_path);

            if (doc.Root != null)
            {
                var devpofiles = doc.Root.Descendants("DeviceProfile").Select(item => item).ToList();

                foreach (XElement devpofile in devpofiles)
                {
                    // A DeviceProfile without a Sensors child makes Element return null, and this
                    // line throws NullReferenceException. SensorBase elements without Options are
                    // filtered out here.
                    var sensorBases = devpofile.Element("Sensors").Descendants("SensorBase").Where(item => item.Element("Options") != null).ToList();

                    foreach (XElement seBase in sensorBases)
                    {
                        if (seBase != null)
                        {
                            XElement options = seBase.Element("Options");

                            if (options != null)
                            {
                                XElement aiCollection = options.Element("AinCollection");

                                if (aiCollection != null)
                                {
                                    var elems = aiCollection.Elements("AinChannelInfo");
                                    // Example: an AinCollection holding 20 AinChannelInfo elements
                                    // loses the last 4, while one with 16 or fewer is untouched.
                                    // ToList collects the nodes first because removing them during
                                    // lazy enumeration would disturb the sequence being walked.
                                    var removes = elems.Skip(16).ToList();
                                    removes.ForEach(i => i.Remove());
                                }
                            }
                        }
                    }
                }

                
            }

            // The document is written back even when it has no root.
            doc.Save(_path);

            return string.Empty;
        }
    }
}
