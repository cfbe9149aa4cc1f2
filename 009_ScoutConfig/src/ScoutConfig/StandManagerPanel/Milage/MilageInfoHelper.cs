/*
 * Builds a mileage report from a semicolon-separated input file. Each data row names a terminal,
 * its type, a start date and a start mileage. For each row, the app server is asked for the
 * mileage from that date up to now. A result file is written next to the input; each row holds the
 * input values, the computed and sensor mileage, their difference and a script line that sets the
 * odometer value. CreateMilageDocument drives the whole path: parse rows, query each terminal,
 * then write the file. Problems go to the optional log callback rather than stopping the run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.StandManagerPanel.Milage
{
    /// <summary>
    /// One parsed data row of the input file, holding its values unchanged.
    /// </summary>
    public class MilageDocumentInfo
    {
        public string TerminalId { get; set; }

        public int TerminalType { get; set; }

        public DateTime MilageDate { get; set; }

        public double Milage { get; set; }

        /// <summary>
        /// A new DeviceId is built on every read; the numeric terminal type is cast straight to the
        /// protocol code with no range check.
        /// </summary>
        public DeviceId DeviceId => new DeviceId
        {
            Protocol = (ObsoleteDeviceProtocolCode) this.TerminalType,
            SerialId = this.TerminalId
        };
    }

    public class MilageInfoHelper
    {
        private readonly ScoutAppServerConnect _appServerConnect;
        /// <summary>
        /// May be null; WriteLogInfo checks it before each call, so the helper also works without a
        /// log.
        /// </summary>
        private readonly Action<Color, string> _writeLogInfo;

        public MilageInfoHelper(ScoutAppServerConnect appServerConnect, Action<Color, string> writeLogInfo)
        {
            _appServerConnect = appServerConnect;
            _writeLogInfo = writeLogInfo;
        }

        private void WriteLogInfo(Color color, string text)
        {
            if (this._writeLogInfo != null)
            {
                this._writeLogInfo(color, text);
            }
        }

        /// <summary>
        /// Returns null when the input file does not exist; otherwise returns the path of the
        /// written result file. Each parsed row yields exactly one result row, so a failed or empty
        /// server reply still appears in the output with blank computed fields.
        /// </summary>
        public string CreateMilageDocument(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            var sourceInfos = GetMilageInfosFromFile(fileName);
            var result = new List<MilageResultInfo>();

            // One timestamp is taken for the whole run. It is the end of every server query and
            // the ComputingDate of every row, so all rows share the same period end.
            var currentDate = DateTime.Now;
            foreach (var info in sourceInfos)
            {
                try
                {
                    var response = this._appServerConnect.GetTerminalMilage(info.DeviceId, info.MilageDate.ToUniversalTime(), currentDate.ToUniversalTime());
                    if (response != null)
                    {
                        var olapMilage = response.OlapMilage;
                        // The sensor value is scaled by 0.001 before it is stored; for example,
                        // 12345 becomes 12.345.
                        var sensorMilage = response.SensorMilage * 0.001;
                        result.Add(new MilageResultInfo(info, currentDate, olapMilage, sensorMilage, response.OdometrSensorNumber));
                    }
                    else
                    {
                        // A null reply keeps only the input values; the nullable result fields
                        // stay null and are written as empty fields.
                        result.Add(new MilageResultInfo(info));
                    }
                }
                catch (Exception exception)
                {
                    // A failing request is logged in red and recorded like a null reply, and the
                    // loop goes on with the next terminal.
                    this.WriteLogInfo(Color.Red, exception.Message);
                    result.Add(new MilageResultInfo(info));
                }
            }

            var input = new FileInfo(fileName);
            // The result sits in the input's folder. Its name is the input name, then a
            // dd_MM_yy_HH_mm stamp with no separator, then the original extension; for example,
            // list.csv becomes listdd_MM_yy_HH_mm.csv with the stamp filled in. DateTime.Now is
            // read again here, so the stamp can differ from currentDate.
            var directory = Path.Combine(input.DirectoryName, Path.GetFileNameWithoutExtension(input.Name) + DateTime.Now.ToString("dd_MM_yy_HH_mm") + input.Extension);

            this.WriteResultToFile(directory, result);

            return directory;
        }

        /// <summary>
        /// The loop starts at index 1, so the first line is always treated as a header. Lines with
        /// fewer than four fields are skipped without a log entry, and fields past the fourth are
        /// ignored. A row that fails to parse is logged in brown with its text and left out.
        /// </summary>
        private List<MilageDocumentInfo> GetMilageInfosFromFile(string fileName)
        {
            var milageDocumentResults = new List<MilageDocumentInfo>();
            var lines = File.ReadAllLines(fileName);
            for (var i = 1; i < lines.Length; i++)
            {
                var line = lines[i];
                try
                {
                    var words = line.Split(';');
                    if (words.Length < 4)
                        continue;
                    milageDocumentResults.Add(new MilageDocumentInfo
                    {
                        TerminalId = words[0],
                        TerminalType = int.Parse(words[1]),
                        MilageDate = DateTime.ParseExact(words[2], 
                            new[] { "dd.MM.yy HH:mm", "dd.MM.yyyy HH:mm", "dd.MM.yyyy H:mm" },
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None),
                        Milage = double.Parse(words[3])
                    });
                }
                catch (Exception exception)
                {
                    this.WriteLogInfo(Color.Brown, line + " " + exception.Message);
                }
            }
            return milageDocumentResults;
        }
        
        /// <summary>
        /// Writes one header line and one line per result. Each line has the eight named columns,
        /// followed by the Script text as a ninth field. Null values format as empty fields, and
        /// Diff is empty when either mileage is null. The text is written with the Windows-1251
        /// code page.
        /// </summary>
        private void WriteResultToFile(string fileName, List<MilageResultInfo> result)
        {
            var sb = new StringBuilder();
            sb.AppendLine("TerminalId;TerminalType;MilageDate;ComputingDate;StartMilage;ComputingMilage;SensorMilage;Diff");
            foreach (var resultInfo in result)
            {
                sb.AppendLine(string.Format("{0};{1};{2:dd.MM.yyyy HH:mm:ss};{3:dd.MM.yyyy HH:mm:ss};{4};{5};{6};{7};{8}", 
                    resultInfo.TerminalId,
                    resultInfo.TerminalType,
                    resultInfo.MilageDate,
                    resultInfo.ComputingDate,
                    resultInfo.StartMilage,
                    resultInfo.ComputingMilage,
                    resultInfo.SensorMilage,
                    resultInfo.ComputingMilage - resultInfo.SensorMilage,
                    resultInfo.Script));
            }
            File.WriteAllText(fileName, sb.ToString(), Encoding.GetEncoding(1251));
        }

        private double ComputeMilage(DeviceId deviceId, DateTime date)
        {
            return 0;
        }

        private double GetSensorMilage(DeviceId deviceId)
        {
            return 0;
        }        
    }

    /// <summary>
    /// One output row: the input values plus the server results. A null computed or sensor value
    /// means no data was obtained.
    /// </summary>
    public class MilageResultInfo
    {
        public string TerminalId { get; set; }

        public int TerminalType { get; set; }

        public DateTime? MilageDate { get; set; }

        public DateTime? ComputingDate { get; set; }

        public double StartMilage { get; set; }

        public double? ComputingMilage { get; set; }

        public double? SensorMilage { get; set; }

        public ushort? SensorNumber { get; set; }

        /// <summary>
        /// The computed mileage is the start mileage plus the server's OLAP mileage. For example, a
        /// start of 1000 and an OLAP value of 250.5 give 1250.5. Without an OLAP value, it stays
        /// null.
        /// </summary>
        public MilageResultInfo(MilageDocumentInfo info, DateTime? сomputingDate = null, double? olapMilage = null,
            double? sensorMilage = null, ushort? sensorNumber = null)
        {
            this.TerminalId = info.TerminalId;
            this.TerminalType = info.TerminalType;
            this.MilageDate = info.MilageDate;
            this.ComputingDate = сomputingDate;
            this.StartMilage = info.Milage;
            if (olapMilage != null)
            {
                this.ComputingMilage = info.Milage + olapMilage.Value;
            }
            else
            {
                this.ComputingMilage = null;
            }
            this.SensorMilage = sensorMilage;
            this.SensorNumber = sensorNumber;
        }

        /// <summary>
        /// Builds one line of script text for the terminal. It selects the terminal by serial and
        /// type, then sets sensor "78" to the computed mileage.
        /// </summary>
        public string Script
        {
            get
            {
                byte sensorType;
                byte sensorNumber;
                if (SensorNumber != null)
                {
                    // The sensor number is packed: the bits above the low four give the type, and
                    // the low four give the number. For example, 0x23 gives type 2 and number 3.
                    // The byte cast keeps only the low eight bits of the shifted value.
                    sensorType = (byte)(SensorNumber >> 4);
                    sensorNumber = (byte)(SensorNumber & 15);
                }
                else
                {
                    sensorType = 10;//Число одометров
                    sensorNumber = 1;
                }

                var text = new StringBuilder();
                text.Append(string.Format("setterminalserialid(\"{0}\",{1}) ", TerminalId, TerminalType));
                text.Append("local value = { } ");
                // The mileage is multiplied by 1000 and truncated to int, so 1250.5 becomes
                // 1250500. A null mileage writes 0.
                text.Append("value.Value = " + (int)(ComputingMilage.GetValueOrDefault() * 1000) + " ");
                text.Append( string.Format("setsensorvalue({0}, {1}, \"78\", value ) ", sensorType, sensorNumber));
                return text.ToString();
            }
        }

        /// <summary>
        /// A shorter seven-field form: it has no ComputingDate and no script, and it uses default
        /// date formatting.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0};{1};{2};{3};{4};{5};{6}",
                    TerminalId,
                    TerminalType,
                    MilageDate,
                    StartMilage,
                    ComputingMilage,
                    SensorMilage,
                    ComputingMilage - SensorMilage);
        }
    }
}
