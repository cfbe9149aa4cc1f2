/*
 * Turns a Lua table obtained through NLua into an OnlineCheckReportDataSource with general
 * information, connection settings and several sensor blocks, or builds the same structure from
 * fixed sample values. Build finds each top-level key with HasColumnName and passes the matching
 * sub-table to a reader. Sensor lists go through GetSensors, GetSensor, GetSubSensors and
 * GetSensorSettings, and each list is read in ascending numeric key order from GetSortedKeys.
 * Missing string fields become empty strings and missing arrays become empty arrays. Setting lists
 * read from Lua are also regrouped and sorted by their numeric value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLua;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData;
namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    public class TestReportDataBuilder
    {
        /// <summary>
        /// Builds the report from a root table whose optional keys GeneralInformation,
        /// ConnectionSettings, DiscreteSensors, AnalogSensors, DigitalSensors and CanSensors each
        /// fill one block, and an absent key leaves that block null. A key that is present with a
        /// non-table value passes null on, and the two info readers turn that null into an
        /// all-empty block.
        /// </summary>
        public static OnlineCheckReportDataSource Build(NLua.LuaTable table)
        {
            #region GeneralInformation
            GeneralInformationBlock generalInformationBlock = null;
            if (HasColumnName(table, "GeneralInformation"))
            {
                generalInformationBlock = GetGeneralInformationBlock(table["GeneralInformation"] as LuaTable);
            }
            #endregion
            #region ConnectionSettings
            ConnectionSettingsBlock connectionSettingsBlock = null;
            if (HasColumnName(table, "ConnectionSettings"))
            {
                connectionSettingsBlock = GetConnectionSettingsBlock(table["ConnectionSettings"] as LuaTable);
            }
            #endregion
            #region DiscreteSensors
            SensorBlock discreteSensorBlock = null;
            if (HasColumnName(table, "DiscreteSensors"))
            {
                discreteSensorBlock = new SensorBlock();
                discreteSensorBlock.Sensors = GetSensors(table["DiscreteSensors"] as NLua.LuaTable);
            }
            #endregion
            #region AnalogSensors
            SensorBlock analogSensorBlock = null;
            if (HasColumnName(table, "AnalogSensors"))
            {
                analogSensorBlock = new SensorBlock();
                analogSensorBlock.Sensors = GetSensors(table["AnalogSensors"] as NLua.LuaTable);
            }
            #endregion
            #region CustomSensorBlock
            // Unlike the other blocks, this one is always created, so the report never has a null
            // CustomSensorBlock. Its two arrays are filled independently from
            // CustomSensorBlockSensors and CustomSensorBlockHorizont, and an absent key leaves
            // that array at the block's default.
            CustomSensorBlock customSensorBlock = new CustomSensorBlock();
            if (HasColumnName(table, "CustomSensorBlockSensors"))
            {
                customSensorBlock.Sensors = GetSensors(table["CustomSensorBlockSensors"] as NLua.LuaTable);
            }
            if (HasColumnName(table, "CustomSensorBlockHorizont"))
            {
                customSensorBlock.HorizonSensors = GetSensors(table["CustomSensorBlockHorizont"] as NLua.LuaTable);
            }
            #endregion
            #region DigitalSensors
            SensorBlock digitalSensorBlock = null;
            if (HasColumnName(table, "DigitalSensors"))
            {
                digitalSensorBlock = new SensorBlock();
                digitalSensorBlock.Sensors = GetSensors(table["DigitalSensors"] as NLua.LuaTable);
            }
            #endregion
            #region CanSensors
            SensorBlock canSensorBlock = null;
            if (HasColumnName(table, "CanSensors"))
            {
                canSensorBlock = new SensorBlock();
                canSensorBlock.Sensors = GetSensors(table["CanSensors"] as NLua.LuaTable);
            }
            #endregion
            OnlineCheckReportDataSource source = new OnlineCheckReportDataSource();
            source.GeneralInformation = generalInformationBlock;
            source.ConnectionSettings = connectionSettingsBlock;
            source.DiscreteSensors = discreteSensorBlock;
            source.AnalogSensors = analogSensorBlock;
            source.CustomSensorBlock = customSensorBlock;
            source.DigitalSensors = digitalSensorBlock;
            source.Can = canSensorBlock;
            // Writes an "End..." entry to the error log on every completed build, even when every
            // key was absent.
            Scout.MT600.Common.ErrorLog.ErrorLogClass.WriteErrorLog("End...");
            return source;
        }

        /// <summary>
        /// Returns a report with every block filled from literal sample data and needs no Lua
        /// input. Unlike Build, no block is null here, and the sample setting lists keep their
        /// written order because they bypass GetSensorSettings.
        /// </summary>
        public static OnlineCheckReportDataSource BuildFake()
        {
            GeneralInformationBlock generalInformationBlock = GetGeneralInformationBlock();
            ConnectionSettingsBlock connectionSettingsBlock = GetConnectionSettingsBlock();
            SensorBlock discreteSensorBlock = GetDiscreteSensorBlock();
            SensorBlock analogSensorBlock = GetAnalogSensorBlock();
            CustomSensorBlock customSensorBlock = GetCustomSensorBlock();
            SensorBlock digitalSensorBlock = GetDigitalSensorBlock();
            SensorBlock canSensorBlock = GetCanSensorBlock();

            return new OnlineCheckReportDataSource()
            {
                GeneralInformation = generalInformationBlock,
                ConnectionSettings = connectionSettingsBlock,
                DiscreteSensors = discreteSensorBlock,
                AnalogSensors = analogSensorBlock,
                CustomSensorBlock = customSensorBlock,
                DigitalSensors = digitalSensorBlock,
                Can = canSensorBlock,
            };
        }

        private static GeneralInformationBlock GetGeneralInformationBlock()
        {
            // The arguments are positional and follow the same thirteen-field order as the Lua
            // reader below. The fourth argument is the current date in the current culture's short
            // date format.
            return new GeneralInformationBlock(
                "Системы Мониторига",
                "Иванов Иван Иванович",
                "89000000000",
                DateTime.Now.ToShortDateString(),
                "32423423",
                "12345",
                "Gecn",
                "o189mn178",
                "987671892892",
                "Porshe",
                "Carera",
                "Легковой",
                "Сервис проводился в крытом ангаре, поэтому мало спутников. Сервис проводился в крытом ангаре, поэтому мало спутников." +
                        "Сервис проводился в крытом ангаре, поэтому мало спутников." +
                        "Сервис проводился в крытом ангаре, поэтому мало спутников." +
                        " .Сервис проводился в крытом ангаре, поэтому мало спутников." +
                        " .Сервис проводился в крытом ангаре, поэтому мало спутников.");
        }

        private static ConnectionSettingsBlock GetConnectionSettingsBlock()
        {
            // Ten positional values in the order the Lua reader uses: three address and port
            // pairs, then firmware, status, satellite count and detailing.
            return new ConnectionSettingsBlock(
                "203.0.113.78",
                "6600",
                "203.0.113.33",
                "2233",
                "203.0.113.31",
                "1122",
                "MT 700 STD 365",
                "offline",
                "4",
                "Стандартная");
        }

        /// <summary>
        /// Reads the thirteen general-information fields by exact, case-sensitive key, and each
        /// absent key yields an empty string. A null table yields a block whose fields are all
        /// empty. A Lua table never stores nil, so ToString always runs on a real value; for
        /// example, a Lua true becomes "True".
        /// </summary>
        private static GeneralInformationBlock GetGeneralInformationBlock(NLua.LuaTable table)
        {
            if (table == null)
            {
                return new GeneralInformationBlock("", "", "", "", "", "", "", "", "", "", "", "", "");
            }
            return new GeneralInformationBlock(
                HasColumnName(table, "performingСompany") ? table["performingСompany"].ToString() : string.Empty,
                HasColumnName(table, "fullName") ? table["fullName"].ToString() : string.Empty,
                HasColumnName(table, "phoneNumber") ? table["phoneNumber"].ToString() : string.Empty,
                HasColumnName(table, "workTime") ? table["workTime"].ToString() : string.Empty,
                HasColumnName(table, "workNumber") ? table["workNumber"].ToString() : string.Empty,
                HasColumnName(table, "terminalId") ? table["terminalId"].ToString() : string.Empty,
                HasColumnName(table, "owningСompany") ? table["owningСompany"].ToString() : string.Empty,
                HasColumnName(table, "gosNumber") ? table["gosNumber"].ToString() : string.Empty,
                HasColumnName(table, "simNumber") ? table["simNumber"].ToString() : string.Empty,
                HasColumnName(table, "brand") ? table["brand"].ToString() : string.Empty,
                HasColumnName(table, "model") ? table["model"].ToString() : string.Empty,
                HasColumnName(table, "vehicleType") ? table["vehicleType"].ToString() : string.Empty,
                HasColumnName(table, "comment") ? table["comment"].ToString() : string.Empty);
        }

        /// <summary>
        /// Follows the same pattern for the ten connection fields: exact key match, an empty string
        /// for any absent key, and an all-empty block for a null table. The argument order decides
        /// which key lands in which constructor parameter.
        /// </summary>
        private static ConnectionSettingsBlock GetConnectionSettingsBlock(NLua.LuaTable table)
        {
            if (table == null)
            {
                return new ConnectionSettingsBlock("", "", "", "", "", "", "", "", "", "");
            }
            return new ConnectionSettingsBlock(
                HasColumnName(table, "ipAddress1") ? table["ipAddress1"].ToString() : string.Empty,
                HasColumnName(table, "port1") ? table["port1"].ToString() : string.Empty,
                HasColumnName(table, "ipAddress2") ? table["ipAddress2"].ToString() : string.Empty,
                HasColumnName(table, "port2") ? table["port2"].ToString() : string.Empty,
                HasColumnName(table, "ipAddress3") ? table["ipAddress3"].ToString() : string.Empty,
                HasColumnName(table, "port3") ? table["port3"].ToString() : string.Empty,
                HasColumnName(table, "firmware") ? table["firmware"].ToString() : string.Empty,
                HasColumnName(table, "status") ? table["status"].ToString() : string.Empty,
                HasColumnName(table, "satelliteCount") ? table["satelliteCount"].ToString() : string.Empty,
                HasColumnName(table, "detailing") ? table["detailing"].ToString() : string.Empty);
        }

        /// <summary>
        /// Reads a Lua array of sensor tables in ascending numeric key order, skips entries that
        /// are not tables, and returns an empty array for an empty table. The argument must be a
        /// table whose keys are all numbers, as GetSortedKeys requires.
        /// </summary>
        private static Sensor[] GetSensors(NLua.LuaTable table)
        {
            List<Sensor> sensorList = new List<Sensor>();
            List<double> keys = GetSortedKeys(table);
            // The loop bound is the table's key count, which equals the length of the sorted list,
            // so each key is visited once. For example, keys 3, 1, 2 are read as 1, 2, 3.
            for (int i = 0; i < table.Keys.Count; i++)
            {
                // Indexing with the double key reaches the same entry as the integer key, because
                // Lua treats an integral number key as the integer.
                Sensor sensor = GetSensor(table[keys[i]] as NLua.LuaTable);
                if (sensor != null)
                {
                    sensorList.Add(sensor);
                }
            }
            return sensorList.ToArray();
        }

        /// <summary>
        /// Turns one sensor table into a Sensor, and a null table returns null so the caller skips
        /// it. Name, Port and Value default to empty strings, and both arrays default to empty
        /// rather than null.
        /// </summary>
        private static Sensor GetSensor(NLua.LuaTable table)
        {
            if (table == null)
            {
                return null;
            }

            bool status = false;
            if (HasColumnName(table, "Status"))
            {
                // Status is true only when the value's text parses as boolean true, for example a
                // Lua true ("True") or the string "true". A number such as 1, or any text that
                // does not parse, leaves it false.
                bool.TryParse(table["Status"].ToString(), out status);
            }

            SensorSetting[] sensorSettings = new SensorSetting[0];
            if (HasColumnName(table, "SensorSettings"))
            {
                sensorSettings = GetSensorSettings(table["SensorSettings"] as LuaTable);
            }

            SubSensor[] subSensors = new SubSensor[0];
            if (HasColumnName(table, "SubSensors"))
            {
                subSensors = GetSubSensors(table["SubSensors"] as LuaTable);
            }

            return new Sensor()
            {
                Name = HasColumnName(table, "Name") ? table["Name"].ToString() : string.Empty,
                Port = HasColumnName(table, "Port") ? table["Port"].ToString() : string.Empty,
                Status = status,
                Value = HasColumnName(table, "Value") ? table["Value"].ToString() : string.Empty,
                SensorSetting = sensorSettings,
                SubSensors = subSensors
            };
        }

        /// <summary>
        /// Reads setting entries in key order and then regroups them. Settings whose names match
        /// except for the last character fall into one group; for example, "Limit1" and "Limit2"
        /// share the key "Limit". Groups appear in the order their first member was read. Every
        /// name must be non-empty, because Remove with a length of minus one throws
        /// ArgumentOutOfRangeException, and a setting with no Name key has an empty name.
        /// </summary>
        private static SensorSetting[] GetSensorSettings(NLua.LuaTable table)
        {
            List<SensorSetting> sensorSettingsList = new List<SensorSetting>();
            List<SensorSetting> orderSensorSettingsList = new List<SensorSetting>();
            List<double> keys = GetSortedKeys(table);
            for (int i = 0; i < table.Keys.Count; i++)
            {
                SensorSetting sensorSetting = GetSensorSetting(table[keys[i]] as NLua.LuaTable);
                if (sensorSetting != null)
                {
                    sensorSettingsList.Add(sensorSetting);
                }
            }

            //Группируем настройки датчика по порогу скорости
            var groupSensorSettingsList = sensorSettingsList
                .GroupBy(g => g.Name.Remove(g.Name.Length - 1));

            //В каждой группе сортируем по возрастанию скорости
            foreach (var group in groupSensorSettingsList)
            {
                // OrderBy is a stable sort keyed on the value parsed as an integer. Text that does
                // not parse, such as "+" or "75,6", counts as 0, so it sorts first and keeps its
                // read order. For example, the values "90", "+", "60" in one group come out as
                // "+", "60", "90".
                int speed;
                var orderGroup = group.ToList()
                    .OrderBy(d =>
                    {
                        // Every TryParse call overwrites the shared speed variable and sets it to
                        // 0 when parsing fails, so no earlier element's value carries into the
                        // next key.
                        int.TryParse(d.Value, out speed);
                        return speed;
                    });
                // Groups are appended one after another, so each group stays contiguous even if
                // its members were spread apart in the Lua table.
                orderSensorSettingsList.AddRange(orderGroup);
            }
            return orderSensorSettingsList.ToArray();
        }

        /// <summary>
        /// Reads a name/value pair, each defaulting to an empty string. It never returns null, and
        /// its table must not be null because HasColumnName reads the table's keys.
        /// </summary>
        private static SensorSetting GetSensorSetting(NLua.LuaTable table)
        {
            return new SensorSetting()
            {
                Name = HasColumnName(table, "Name") ? table["Name"].ToString() : string.Empty,
                Value = HasColumnName(table, "Value") ? table["Value"].ToString() : string.Empty,
            };
        }

        /// <summary>
        /// Performs the same ordered read as GetSensors, applied to sub-sensor tables. Empty
        /// entries are dropped because GetSubSensor returns null for them.
        /// </summary>
        private static SubSensor[] GetSubSensors(NLua.LuaTable table)
        {
            List<SubSensor> subSensorList = new List<SubSensor>();
            List<double> keys = GetSortedKeys(table);
            for (int i = 0; i < table.Keys.Count; i++)
            {
                SubSensor subSensor = GetSubSensor(table[keys[i]] as NLua.LuaTable);
                if (subSensor != null)
                {
                    subSensorList.Add(subSensor);
                }
            }
            return subSensorList.ToArray();
        }

        private static SubSensor GetSubSensor(NLua.LuaTable table)
        {
            
            // A table with no keys, such as {}, yields null, so the caller leaves it out.
            if (table.Keys.Count == 0)
            {
                return null;
            }
            // Sub-sensor settings also go through GetSensorSettings, so they get the same grouping
            // by trimmed name and the same numeric ordering as sensor settings.
            SensorSetting[] sensorSettings = new SensorSetting[0];
            if (HasColumnName(table, "SubSensorSettings"))
            {
                sensorSettings = GetSensorSettings(table["SubSensorSettings"] as LuaTable);
            }
            return new SubSensor
            {
                Name = HasColumnName(table, "Name") ? table["Name"].ToString() : string.Empty,
                SubSensorNumber = HasColumnName(table, "SubSensorNumber") ? table["SubSensorNumber"].ToString() : string.Empty,
                SubSensorSetting = sensorSettings,
            };
        }

        /// <summary>
        /// Sample discrete inputs: two sensors with a name, a port and an on/off status, but no
        /// Value assigned.
        /// </summary>
        private static SensorBlock GetDiscreteSensorBlock()
        {
            Sensor sensor1 = new Sensor()
            {
                Name = "Зажигание",
                Port = "Порт: 2",
                Status = true
            };
            Sensor sensor2 = new Sensor()
            {
                Name = "Ближний свет",
                Port = "Порт: 3",
                Status = false
            };

            SensorBlock sensorBlock = new SensorBlock();
            sensorBlock.Sensors = new Sensor[] { sensor1, sensor2 };
            return sensorBlock;
        }

        /// <summary>
        /// Sample analog inputs: two sensors, each with a numeric reading kept as text and a
        /// status.
        /// </summary>
        private static SensorBlock GetAnalogSensorBlock()
        {
            Sensor sensor1 = new Sensor()
            {
                Name = "Температура",
                Port = "Порт: 4",
                Value = "36",
                Status = false
            };
            Sensor sensor2 = new Sensor()
            {
                Name = "Обороты",
                Port = "Порт: 5",
                Value = "800",
                Status = true
            };

            SensorBlock sensorBlock = new SensorBlock();
            sensorBlock.Sensors = new Sensor[] { sensor1, sensor2 };
            return sensorBlock;
        }

        /// <summary>
        /// Sample custom block: one sensor with two sub-sensors and settings, a second sensor with
        /// plain settings, and a separate horizon sensor with no sub-sensors. These arrays are used
        /// as written, so the settings keep their written order, including the repeated entries.
        /// </summary>
        private static CustomSensorBlock GetCustomSensorBlock()
        {
            SubSensor subSensor1 = new SubSensor
            {
                Name = "Разгон/Торможение",
                SubSensorNumber = "Датчик: 0",
                SubSensorSetting = new SensorSetting[]
                {
                    new SensorSetting(){ Name = "Порог резкого ускорения (0.001g)", Value = "310"},
                    new SensorSetting(){ Name = "Порог резкого ускорения (0.001g)", Value = "400"},
                    new SensorSetting(){ Name = "Индикация ускорений", Value = "+"},
                    new SensorSetting(){ Name = "Индикация торможений", Value = "-"}
                }
            };
            SubSensor subSensor2 = new SubSensor
            {
                Name = "Боковое ускорение",
                SubSensorNumber = "Датчик: 1",
                SubSensorSetting = new SensorSetting[]
                {
                    new SensorSetting(){ Name = "Порог резкого ускорения вправо (0.001g)", Value = "401"},
                    new SensorSetting(){ Name = "Порог резкого ускорения влево (0.001g)", Value = "402"},
                    new SensorSetting(){ Name = "Индикация поворотов", Value = "+"},
                }
            };
            Sensor sensor1 = new Sensor
            {
                Name = "ДСВ",
                Port = "Порт: 2",
                Value = "-",
                SubSensors = new SubSensor[] { subSensor1, subSensor2 },
                SensorSetting = new SensorSetting[]
                {
                    new SensorSetting() { Name = "Индикация превышения скорости 1 (км/ч)", Value = "60" },
                    new SensorSetting() { Name = "Индикация превышения скорости 2 (км/ч)", Value = "90" },
                    new SensorSetting() { Name = "Индикация превышения скорости 3 (км/ч)", Value = "110" },
                    new SensorSetting() { Name = "Индикация превышения скорости 4 (км/ч)", Value = "130" },
                    new SensorSetting() { Name = "Индикация превышения скорости 1 (км/ч)", Value = "60" },
                    new SensorSetting() { Name = "Индикация превышения скорости 2 (км/ч)", Value = "90" },
                    new SensorSetting() { Name = "Индикация превышения скорости 3 (км/ч)", Value = "110" },
                    new SensorSetting() { Name = "Индикация превышения скорости 4 (км/ч)", Value = "130" },
                    new SensorSetting() { Name = "Допустимое превышение скорости (сек.)", Value = "9" },
                    new SensorSetting() { Name = "Индикация превышения скорости", Value = "+" }
                }
            };

            Sensor sensor2 = new Sensor
            {
                Name = "Горизонт",
                Port = "",
                Value = "+",
                Status = true,
                SubSensors = new SubSensor[] { }
            };
            Sensor sensor3 = new Sensor
            {
                Name = "Акселерометр",
                Port = "",
                Value = "+",
                SensorSetting = new SensorSetting[]
                {
                    new SensorSetting() { Name = "Автоматическое определение горизонта", Value = "-" },
                    new SensorSetting() { Name = "Автоматическое определение порога вибрации", Value = "+" }
                }
            };

            // The horizon sensor goes into HorizonSensors and the other two go into Sensors,
            // matching the two Lua keys that Build reads for this block.
            CustomSensorBlock customSensorBlock = new CustomSensorBlock();
            customSensorBlock.HorizonSensors = new Sensor[] { sensor2 };
            customSensorBlock.Sensors = new Sensor[]
            {
                sensor1, sensor3
            };
            return customSensorBlock;
        }

        /// <summary>
        /// Sample digital inputs: three sensors, one of them with an empty Value.
        /// </summary>
        private static SensorBlock GetDigitalSensorBlock()
        {
            SensorBlock sensorBlock = new SensorBlock();
            sensorBlock.Sensors = new Sensor[]
            {
                new Sensor()
                {
                    Name = "iButton/OneWire",
                    Port = "Порт-",
                    Value = "12345",
                    Status = false
                },
                new Sensor()
                {
                    Name = "DriverId",
                    Port = "Порт-",
                    Value = "454545454",
                    Status = false
                },
                new Sensor()
                {
                    Name = "Тахограф",
                    Port = "RS232",
                    Value = "",
                    Status = true
                },
            };
            return sensorBlock;
        }

        /// <summary>
        /// Sample CAN data: six sensors on two serial port labels. The values are plain strings, so
        /// "75,6" is kept exactly as written.
        /// </summary>
        private static SensorBlock GetCanSensorBlock()
        {
            SensorBlock sensorBlock = new SensorBlock();
            sensorBlock.Sensors = new Sensor[]
            {
                new Sensor()
                {
                    Name = "Топливо",
                    Port = "RS485",
                    Value = "75,6",
                    Status = true,
                },
                new Sensor()
                {
                    Name = "Обороты двигателя",
                    Port = "RS485",
                    Value = "1500",
                    Status = false,
                },
                new Sensor()
                {
                    Name = "Ближний / Дальний свет",
                    Port = "RS485",
                    Value = "",
                    Status = true,
                },
                new Sensor()
                {
                    Name = "Ремень безопасности",
                    Port = "RS232",
                    Value = "",
                    Status = false,
                },
                new Sensor()
                {
                    Name = "Общий расход топлива",
                    Port = "RS232",
                    Value = "756",
                    Status = false,
                },
                new Sensor()
                {
                    Name = "Общий пробег",
                    Port = "RS232",
                    Value = "7563434",
                    Status = true,
                },
            };
            return sensorBlock;
        }

        /// <summary>
        /// Scans the table's keys and compares each key's text with the name using ordinal,
        /// case-sensitive string equality. Numeric keys match their text form; for example, key 1
        /// matches "1". An empty table gives false. Each call walks the keys again, so reading a
        /// block costs one scan per field.
        /// </summary>
        private static bool HasColumnName(NLua.LuaTable table, string columnName)
        {
            foreach (var key in table.Keys)
            {
                if (key.ToString() == columnName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every key must be a number, or the conversion throws. NLua boxes a Lua integer as long
        /// and any other number as double.
        /// </summary>
        private static List<double> GetSortedKeys(NLua.LuaTable table)
        {
            List<double> keys = new List<double>();
            foreach (var key in table.Keys)
            {
                keys.Add(Convert.ToDouble(key));
            }
            // Sorts numerically, so keys 10, 2, 1 come out as 1, 2, 10 rather than in the text
            // order 1, 10, 2. Callers rely on this order to read Lua arrays from front to back.
            keys.Sort();
            return keys;
        }
    }
}
