using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ScoutConfig.Transport.AppServer;
using ScoutConfig.Transport.Transport;

namespace ScoutConfig.StandManagerPanel.Milage
{
    /// <summary>
    /// Общая информация об одном терминале в документе выгрузки серверных пробегов
    /// </summary>
    public class MilageDocumentInfo
    {
        /// <summary>
        /// Уникальный идентификатор терминала
        /// </summary>
        public string TerminalId { get; set; }

        /// <summary>
        /// Тип терминала
        /// </summary>
        public int TerminalType { get; set; }

        /// <summary>
        /// Дата на которую необходимо знать пробег
        /// </summary>
        public DateTime MilageDate { get; set; }

        /// <summary>
        /// Уознов, км
        /// </summary>
        public double Milage { get; set; }


        /// <summary>
        /// Открепленный идентификатор терминала, который используется для дальнейших запросов на сервере приложения
        /// </summary>
        public DeviceId DeviceId
        {
            get
            {
                // A new identifier is built on each read from the current TerminalType and
                // TerminalId, with the type cast directly to the protocol code.
                return new DeviceId
                           {
                               Protocol = (ObsoleteDeviceProtocolCode) TerminalType,
                               SerialId = TerminalId
                           };
            }
        }
    }

    /// <summary>
    /// Входной документ выгрузки серверных пробегов
    /// </summary>
    public class MilageInfoHelper
    {
        /// <summary>
        /// Соединение с сервером приложений
        /// </summary>
        private readonly ScoutAppServerConnect appServerConnect;

        /// <summary>
        /// Функция вывода сообщения в лог ошибок
        /// </summary>
        private readonly Action<System.Drawing.Color, string> writeLogInfo;


        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="appServerConnect">Соединение с сервером приложения</param>
        /// <param name="writeLogInfo">Способ отображения результатов операции</param>
        public MilageInfoHelper(ScoutAppServerConnect appServerConnect, Action<System.Drawing.Color, string> writeLogInfo)
        {
            this.appServerConnect = appServerConnect;
            this.writeLogInfo = writeLogInfo;
        }

        /// <summary>
        /// Запись сообщения отчета
        /// </summary>
        /// <param name="color"></param>
        /// <param name="msg"></param>
        private void WriteMessage(System.Drawing.Color color, string msg)
        {
            // Logging is optional, so a null callback silently drops messages.
            if (writeLogInfo != null)
                writeLogInfo(color, msg);
        }

        /// <summary>
        /// Создание документа серверных пробегов
        /// </summary>
        /// <param name="fileName">Имя исходного документа</param>
        /// <returns>Имя результирующего документа</returns>
        public string CreateMilageDocument(string fileName)
        {

            if (!File.Exists(fileName))
                return null;

            var milageInfoList = LoadMilageDocument(fileName);
            var milageResultList = new List<MilageResultInfo>();

            var now = DateTime.Now;

            // Пройдемся по списку
            foreach (var info in milageInfoList)
            {
                try
                {
                    // Запрос о пробеге
                    var response = appServerConnect.GetTerminalMilage(info.DeviceId, info.MilageDate.ToUniversalTime(),
                                                        now.ToUniversalTime());

                    if (response != null)
                    {
                        double olapMilage = response.OlapMilage;
                        // The server reports sensor mileage in metres, so it is scaled to
                        // kilometres here; for example, 152300 m becomes 152.3 km. OLAP mileage is
                        // used as is.
                        double sensorMilage = response.SensorMilage*0.001; // пробег считают в метрах, представление в километры
                        milageResultList.Add(new MilageResultInfo(info, now, olapMilage, sensorMilage, response.OdometrSensorNumber));
                    }
                    else
                        milageResultList.Add(new MilageResultInfo(info));
                }
                catch (Exception ex)
                {
                    WriteMessage(System.Drawing.Color.Red, ex.Message);
                    milageResultList.Add(new MilageResultInfo(info));
                }
            }
                        

            // Имя и путь к выходному файлу
            var fileInfo = new FileInfo(fileName);
            // The output goes beside the input with a timestamp added, e.g. "list.csv" becomes
            // "list_20240105_143000.csv". DateTime.Now is read again here, so it can differ
            // slightly from the request time used above.
            var outputFileName = fileInfo.Directory + "\\" + Path.GetFileNameWithoutExtension(fileInfo.Name) + DateTime.Now.ToString("_yyyyMMdd_HHmmss") + fileInfo.Extension;

            (this).CreateDocument(outputFileName, milageResultList);
            return outputFileName;
        }

        /// <summary>
        /// Загрузка исходного документа
        /// </summary>
        /// <param name="fileName">Имя исходного документа</param>
        /// <returns></returns>
        private List<MilageDocumentInfo> LoadMilageDocument(string fileName)
        {
            var milageInfoList = new List<MilageDocumentInfo>();

            var allLines = File.ReadAllLines(fileName);
            // Starts at 1 to skip the header line. Lines with fewer than four fields are dropped
            // without any message.
            for (var i = 1; i < allLines.Length; i++)
            {

                var line = allLines[i];
                try
                {
                    var fields = line.Split(';');
                    if (fields.Length < 4)
                        continue;

                    milageInfoList.Add(new MilageDocumentInfo
                                           {
                                               TerminalId = fields[0],
                                               TerminalType = int.Parse(fields[1]),
                                               MilageDate = DateTime.ParseExact(fields[2], new [] {"yyyy-MM-dd", "yyyy-M-dd", "yyyy-MM-d"},
                                                                                CultureInfo
                                                                                    .InvariantCulture, DateTimeStyles.None),
                                               Milage = double.Parse(fields[3])
                                           });
                }
                catch (Exception e)
                {
                    WriteMessage(System.Drawing.Color.Brown, line + @" " + e.Message);
                }
            }

            return milageInfoList;
        }

        /// <summary>
        /// Создание выходного документа
        /// </summary>
        /// <param name="fileName">Имя выходного документа</param>
        /// <param name="milageInfoList">Информация для записи</param>
        private void CreateDocument(string fileName, List<MilageResultInfo> milageInfoList)
        {
            var sb = new StringBuilder();
            sb.AppendLine("TerminalId;TerminalType;StartMilageDate;EndMilageDate;StartOlapMilage (km);EndOlapMilage (km);StartSensorMilage (km);EndSensorMilage (km);AllMilage (km);Script");

            foreach (var item in milageInfoList)
                sb.AppendLine(string.Format("{0};{1};{2};{3};{4};{5};;{6};{7};{8}",
                                            item.TerminalId, item.TerminalType, item.MilageDate, item.ComputingDate,
                                            item.StartMilage, item.ComputingMilage, item.SensorMilage, item.ComputingMilage - item.SensorMilage,  item.Script));

            // The file is written in Windows-1251, the same code page ScriptFile uses.
            File.WriteAllText(fileName, sb.ToString(), System.Text.Encoding.GetEncoding(1251));
        }
    }

    /// <summary>
    /// Выходная информация о пробеге терминала
    /// </summary>
    public class MilageResultInfo
    {
        #region Свойства

        /// <summary>
        /// Уникальный идентификатор терминала
        /// </summary>
        public string TerminalId { get; set; }

        /// <summary>
        /// Тип терминала
        /// </summary>
        public int TerminalType { get; set; }

        /// <summary>
        /// Дата на которую необходимо знать пробег
        /// </summary>
        public DateTime? MilageDate { get; set; }

        /// <summary>
        /// Дата с которой расчитывался пробег
        /// </summary>
        public DateTime? ComputingDate { get; set; }

        /// <summary>
        /// Уознов, км
        /// </summary>
        public double StartMilage { get; set; }

        /// <summary>
        /// Значения пробега с OLAP
        /// </summary>
        public double? ComputingMilage { get; set; }

        /// <summary>
        /// Значение пробега с датчика
        /// </summary>
        public double? SensorMilage { get; set; }

        /// <summary>
        /// Информация о датчике
        /// </summary>
        public ushort? SensorNumber { get; set; }

        #endregion

        #region Создание

        /// <summary>
        /// Создание результирующей информации по входной с пробегом с OLAP
        /// </summary>
        /// <param name="info">Исходная информация</param>
        public MilageResultInfo(MilageDocumentInfo info, DateTime? сomputingDate = null, double? olapMilage = null, double? sensorMilage = null, ushort? sensorNumber = null)
        {
            TerminalId = info.TerminalId;
            TerminalType = info.TerminalType;
            MilageDate = info.MilageDate;
            ComputingDate = сomputingDate;
            StartMilage = info.Milage;
            // The computed total is the starting odometer from the document plus the distance
            // driven since then. With no OLAP value it stays null, and the final difference column
            // comes out empty.
            if (olapMilage != null)
                ComputingMilage = info.Milage + olapMilage.Value;
            else
                ComputingMilage = null;
            SensorMilage = sensorMilage;
            SensorNumber = sensorNumber;
        }

        #endregion

        /// <summary>
        /// Команда на запись в устройство установленного пробега
        /// </summary>
        public string Script
        {
            get
            {
                byte sensorType, sensorIndex;
                if (SensorNumber != null)
                {
                    // The sensor number packs the type in the high bits and the index in the low 4
                    // bits; for example, 0xA1 gives type 10 and index 1.
                    sensorType = (byte)(SensorNumber >> 4);
                    sensorIndex = (byte)(SensorNumber & 0xF);
                }
                else
                {
                    // With no sensor number from the server, type 10 and index 1 are used, which
                    // equals packed value 0xA1.
                    sensorType = 10;
                    sensorIndex = 1;
                }
                var result = new StringBuilder();
                result.Append(string.Format("TerminalId: {0} TerminalType: {1}", TerminalId, TerminalType));
                // The odometer is written in metres as an integer, so 152.3 km becomes 152300. A
                // null total writes 0.
                result.Append("\r\npacket=set;write;general(43,0...2,obj(set_odometr,dt(datetime(&-1d),value(12,value(UINT32,"+ (int)(ComputingMilage.GetValueOrDefault() * 1000)+@") )), on(1b),smt()))");
                result.Append(string.Format("\r\npacket=set;write;hw(9,0xXXXXXXXXXXXX0000,0xXXXXXXXXXXXXXXXX,{0},{1},2,60)", sensorType, sensorIndex));
                return result.ToString();
            }
        }

        public override string ToString()
        {
            return string.Format("Terminal ID: {0} Terminal Type: {1} Date: {2} Milage Document: {3} Milage Computing: {4} Milage Sensor: {5} Milage: {6}",
                                 TerminalId, TerminalType, MilageDate, StartMilage, ComputingMilage, SensorMilage, ComputingMilage - SensorMilage);
        }
    }
}
