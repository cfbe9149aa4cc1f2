/*
 * Turns a nested Lua table into an OnlineCheckReportDataSource for the online check report, or
 * builds a fixed sample of the same shape. Build looks up each top-level section by key name and
 * passes it to a parser for that section. Sensor lists go through ParseCollectionOfSensors, which
 * reads array-style entries in ascending numeric-key order and hands each entry to
 * ParseSingleSensor; that method parses nested setting and sub-sensor arrays the same way. Every
 * field lookup goes through CheckIfTableContainsKey, so a missing field becomes an empty string or
 * empty array instead of being read. All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLua;
using ScoutConfig.SharedClasses;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData
{
    /// <summary>
    /// Holds only static methods and no fields, so its calls do not depend on each other's order.
    /// </summary>
    public class TestReportDataBuilder
    {
        #region Summary

        /// <summary>
        /// Expects the top-level table the script returns, with optional sections keyed by fixed
        /// names. Each section that is present is parsed on its own, and the results go into one
        /// data source object.
        /// </summary>
        public static OnlineCheckReportDataSource Build(LuaTable table)
        {
            GeneralInformationBlock generalInformation = null;
            // When the key is absent the block stays null. When the key exists but its value is
            // not a table, the as cast yields null and GetGeneralInformation returns a block of
            // empty strings.
            if (CheckIfTableContainsKey(table, "general_information"))
            {
                generalInformation = GetGeneralInformation(table["general_information"] as LuaTable);
            }

            ConnectionSettingsBlock connectionSettings = null;
            if (CheckIfTableContainsKey(table, "connection_settings"))
            {
                connectionSettings = GetConnectionSettings(table["connection_settings"] as LuaTable);
            }

            SensorBlock discreteSensors = null;
            if (CheckIfTableContainsKey(table, "discrete_sensors"))
            {
                discreteSensors = new SensorBlock
                {
                    Sensors = ParseCollectionOfSensors(table["discrete_sensors"] as LuaTable)
                };
            }

            SensorBlock analogSensors = null;
            if (CheckIfTableContainsKey(table, "analog_sensors"))
            {
                analogSensors = new SensorBlock
                {
                    Sensors = ParseCollectionOfSensors(table["analog_sensors"] as LuaTable)
                };
            }

            // Unlike the other blocks, the custom block is created before any key check, so Build
            // never returns it as null. Its Sensors and HorizonSensors stay at their defaults when
            // their keys are missing.
            CustomSensorBlock customSensors = new CustomSensorBlock();

            if (CheckIfTableContainsKey(table, "custom_sensors"))
            {
                customSensors.Sensors = ParseCollectionOfSensors(table["custom_sensors"] as LuaTable);
            }

            // Horizon sensors come from their own key but are stored in the same custom block as
            // the plain custom sensors.
            if (CheckIfTableContainsKey(table, "custom_horizon_sensors"))
            {
                customSensors.HorizonSensors = ParseCollectionOfSensors(table["custom_horizon_sensors"] as LuaTable);
            }

            SensorBlock digitalSensors = null;
            if (CheckIfTableContainsKey(table, "digital_sensors"))
            {
                digitalSensors = new SensorBlock
                {
                    Sensors = ParseCollectionOfSensors(table["digital_sensors"] as LuaTable)
                };
            }


            SensorBlock canSensors = null;
            if (CheckIfTableContainsKey(table, "can_sensors"))
            {
                canSensors = new SensorBlock
                {
                    Sensors = ParseCollectionOfSensors(table["can_sensors"] as LuaTable)
                };
            }

            // Any section that was missing is passed on as a null property, except the custom
            // block, so code that reads the result must handle null blocks.
            var result = new OnlineCheckReportDataSource()
            {
                GeneralInformation = generalInformation,
                ConnectionSettings = connectionSettings,
                DiscreteSensors = discreteSensors,
                AnalogSensors = analogSensors,
                CustomSensorBlock = customSensors,
                DigitalSensors = digitalSensors,
                Can = canSensors
            };

            // Logged only after every section has parsed without an exception.
            ErrorLogClass.WriteErrorLog("Succesfully created report data source.");

            return result;
        }

        #endregion

        #region Test

        /// <summary>
        /// Builds a complete data source from hard-coded values without any Lua input. Every block
        /// is filled, so none of the properties is null.
        /// </summary>
        public static OnlineCheckReportDataSource BuildFake()
        {
            var generalInformation = SetData_GeneralInformation();
            var connectionSettings = SetData_ConnectionSettings();

            var discreteSensorBlock = SetData_DiscreteSensorBlock();

            var analogSensorBlock = SetData_AnalogSensorBlock();

            var customSensorBlock = SetData_CustomSensorBlock();
            var digitalSensorBlock = SetData_DigitalSensorBlock();

            var canSensorBlock = SetData_CanSensorBlock();

            var data = new OnlineCheckReportDataSource()
            {
                GeneralInformation = generalInformation,
                ConnectionSettings = connectionSettings,
                DiscreteSensors = discreteSensorBlock,
                AnalogSensors = analogSensorBlock,
                CustomSensorBlock = customSensorBlock,
                DigitalSensors = digitalSensorBlock,
                Can = canSensorBlock
            };

            return data;
        }

        private static GeneralInformationBlock SetData_GeneralInformation()
        {
            // The positional arguments follow the key order used in GetGeneralInformation: three
            // bus company fields, the client date, three dealer fields, three executive fields,
            // then serial number, vehicle id and driver. The date is today's short date in the
            // current culture, so the text changes with the day and the locale.
            var res = new GeneralInformationBlock
            (
                "Example Company",
                "Example Street 1",
                "00000 Example City",
                DateTime.Now.ToShortDateString(),
                "Example Company",
                "Example Street 1",
                "00000 Example City",
                "Example Company",
                "Example Street 1",
                "00000 Example City",
                "0041035041000039",
                "LLCU996620",
                "DRIVER-TEST"
                );

            return res;
        }

        private static ConnectionSettingsBlock SetData_ConnectionSettings()
        {
            // The ten arguments follow the same order as the keys read in GetConnectionSettings,
            // from connection technology through open ports.
            var res = new ConnectionSettingsBlock
            (
                "3G",
                "-70 dBm",
                "Telenor",
                "0600000000",
                "Stand alone",
                "203.0.113.10",
                "NAP.AP",
                "203.0.113.1",
                "UDP",
                "47000"
            );

            return res;
        }

        private static GeneralInformationBlock GetGeneralInformation(LuaTable b)
        {
            // A null table, which includes a non-table value cast with as, gives a block with all
            // thirteen fields empty.
            if (b == null)
                return new GeneralInformationBlock("", "", "", "", "", "", "", "", "", "", "", "", "");

            // Each present value is turned into text with ToString. The script must use these
            // exact key spellings, including dealer_company_adress, because matching is an exact
            // string comparison.
            var res = new GeneralInformationBlock
            (
                CheckIfTableContainsKey(b, "bus_company_name") ? b["bus_company_name"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "bus_seat_address") ? b["bus_seat_address"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "bus_seat_place") ? b["bus_seat_place"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "client_date") ? b["client_date"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "dealer_company_name") ? b["dealer_company_name"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "dealer_company_adress") ? b["dealer_company_adress"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "dealer_company_place") ? b["dealer_company_place"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "executive_company_name") ? b["executive_company_name"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "executive_company_address") ? b["executive_company_address"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "executive_company_place") ? b["executive_company_place"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "mcp_serial_number") ? b["mcp_serial_number"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "vehicle_id") ? b["vehicle_id"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "driver") ? b["driver"].ToString() : string.Empty
                );
            return res;
        }

        private static ConnectionSettingsBlock GetConnectionSettings(LuaTable b)
        {
            // A null table gives a block with all ten fields empty.
            if (b == null)
                return new ConnectionSettingsBlock("", "", "", "", "", "", "", "", "", "");

            var res = new ConnectionSettingsBlock
            (
                CheckIfTableContainsKey(b, "connection_technology") ? b["connection_technology"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "signal_strength") ? b["signal_strength"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "operator_name") ? b["operator_name"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "sim_number") ? b["sim_number"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "vehicle_phone_number") ? b["vehicle_phone_number"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "ip_address") ? b["ip_address"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "apn") ? b["apn"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "gateway") ? b["gateway"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "ip_packet_protocol") ? b["ip_packet_protocol"].ToString() : string.Empty,
                CheckIfTableContainsKey(b, "open_ports") ? b["open_ports"].ToString() : string.Empty
                );
            return res;
        }

        /// <summary>
        /// Reads a Lua array of sensor tables in index order. Entries that are not tables are
        /// dropped, so the result can be shorter than the table.
        /// </summary>
        private static Sensor[] ParseCollectionOfSensors(LuaTable b)
        {
            var res = new List<Sensor>();
            // Lua tables are enumerated in no fixed order, so the numeric keys are sorted to keep
            // array order. For example, keys enumerated as 3, 1, 2 become 1, 2, 3, and b[1] is
            // read first.
            var nums = GetLuaNumbersFromTable(b);
            // The loop bound is the key count, which equals nums.Count because
            // GetLuaNumbersFromTable adds one entry per key.
            for (int i = 0; i < b.Keys.Count; i++)
            {
                
                var value = b[nums[i]];
                // A value that is not a LuaTable becomes null through the as cast, and
                // ParseSingleSensor then returns null. For example, entries {table, "x"} give one
                // sensor.
                var tempObject = ParseSingleSensor(value as LuaTable);

                if (tempObject != null)
                {
                    
                    res.Add((Sensor)tempObject);
                }
            }

            return res.ToArray();
        }

        private static Sensor ParseSingleSensor(LuaTable b)
        {
            if (b == null)
                return null;

            // Status defaults to inactive when the key is missing.
            var isSensorActive = false;
            if (CheckIfTableContainsKey(b, "status"))
            {
                // The value's text is parsed case-insensitively, so a Lua boolean true, shown as
                // "True", gives true. Any text that does not parse, such as "1" or "yes", leaves
                // the flag false.
                bool.TryParse(b["status"].ToString(), out isSensorActive);
            }

            // Settings and sub-sensors default to empty arrays rather than null, so report code
            // can enumerate them without a null check.
            var tempObject = new SensorSetting[0];
            if (CheckIfTableContainsKey(b, "sensor_setting"))
            {
                tempObject = ParseSensorSettingsCollection(b["sensor_setting"] as LuaTable);
            }

            var subSensors = new SubSensor[0];
            if (CheckIfTableContainsKey(b, "sub_sensors"))
            {
                subSensors = ParseCollectionOfSubSensors(b["sub_sensors"] as LuaTable);
            }
            // Name, port and value are copied as text, and missing keys become empty strings.
            var res = new Sensor
            {
                Name = CheckIfTableContainsKey(b, "name") ? b["name"].ToString() : string.Empty,
                Port = CheckIfTableContainsKey(b, "port") ? b["port"].ToString() : string.Empty,
                Status = isSensorActive,
                Value = CheckIfTableContainsKey(b, "value") ? b["value"].ToString() : string.Empty,
                SensorSetting = tempObject,
                SubSensors = subSensors
            };

            return res;
        }

        /// <summary>
        /// Uses the same sorted-key walk as ParseCollectionOfSensors, but the items are name and
        /// value settings.
        /// </summary>
        private static SensorSetting[] ParseSensorSettingsCollection(LuaTable b)
        {
            var res = new List<SensorSetting>();
            var nums = GetLuaNumbersFromTable(b);
            for (int i = 0; i < b.Keys.Count; i++)
            {
                var value = b[nums[i]];
                var tempObject = ParseSensorSetting(value as LuaTable);

                if (tempObject != null)
                {
                    res.Add((SensorSetting)tempObject);
                }
            }

            return res.ToArray();
        }

        private static SensorSetting ParseSensorSetting(LuaTable b)
        {
            // Missing name or value keys become empty strings. A table with neither key still
            // gives a setting, with both fields empty.
            var res = new SensorSetting
            {
                Name = CheckIfTableContainsKey(b, "name") ? b["name"].ToString() : string.Empty,
                Value = CheckIfTableContainsKey(b, "value") ? b["value"].ToString() : string.Empty
            };
            return res;
        }

        /// <summary>
        /// Reads sub-sensor entries in ascending key order and keeps only those that ParseSubSensor
        /// returns as non-null.
        /// </summary>
        private static SubSensor[] ParseCollectionOfSubSensors(LuaTable b)
        {
            var res = new List<SubSensor>();
            var nums = GetLuaNumbersFromTable(b);
            for (int i = 0; i < b.Keys.Count; i++)
            {
                var value = b[nums[i]];
                var tempObject = ParseSubSensor(value as LuaTable);

                if (tempObject != null)
                {
                    res.Add((SubSensor)tempObject);
                }
            }

            return res.ToArray();
        }

        private static SubSensor ParseSubSensor(LuaTable b)
        {
            // A sub-sensor table with no keys gives null, so ParseCollectionOfSubSensors leaves
            // empty entries out of the result.
            if (b.Keys.Count == 0)
                return null;

            // Sub-sensors carry their own settings array, parsed the same way as a sensor's
            // settings and empty when the key is absent.
            var tempObject = new SensorSetting[0];
            if (CheckIfTableContainsKey(b, "sensor_setting"))
            {
                tempObject = ParseSensorSettingsCollection(b["sensor_setting"] as LuaTable);
            }

            // Missing name or number keys become empty strings, and the number is kept as text.
            var res = new SubSensor
            {
                Name = CheckIfTableContainsKey(b, "name") ? b["name"].ToString() : string.Empty,
                SubSensorNumber = CheckIfTableContainsKey(b, "sub_sensor_number") ? b["sub_sensor_number"].ToString() : string.Empty,
                SubSensorSetting = tempObject
            };

            return res;
        }

        /// <summary>
        /// Sample discrete block with two sensors that have only name, port and status. Their Value
        /// is not set.
        /// </summary>
        private static SensorBlock SetData_DiscreteSensorBlock()
        {
            var ignition = new Sensor
                { Name = "Paljenje", Port = "DIG_IN0", Status = true };
            var trailerNotConnected = new Sensor
                { Name = "Trailer connected", Port = "DIG_IN1", Status = false };

            var block = new SensorBlock();
            block.Sensors = new[]
            {
                ignition,
                trailerNotConnected
            };

            return block;
        }

        /// <summary>
        /// Sample analog block in which each sensor carries a voltage reading as display text.
        /// </summary>
        private static SensorBlock SetData_AnalogSensorBlock()
        {
            var batteryVoltage = new Sensor
                { Name = "Napon baterije", Port = "ANALOG1", Value = "12.34 V", Status = false };
            var externalPowerSupply = new Sensor
                { Name = "Napajanje", Port = "ANALOG2", Value = "11.34 V", Status = true };

            var block = new SensorBlock();
            block.Sensors = new[]
            {
                batteryVoltage,
                externalPowerSupply
            };

            return block;
        }

        /// <summary>
        /// Sample custom block showing the deepest nesting the parser supports. One sensor holds
        /// sub-sensors, each with its own settings list, and the horizon list is separate from the
        /// main list.
        /// </summary>
        private static CustomSensorBlock SetData_CustomSensorBlock()
        {
            var test = new SubSensor
            {
                Name = "Aws Ban",
                SubSensorNumber = "57111815323137533",
                SubSensorSetting = new[]
                {
                    new SensorSetting { Name = "Bravica", Value = "Not available" },
                    new SensorSetting { Name = "Bravica", Value = "Not available" },
                    new SensorSetting { Name = "HW ID", Value = "Not available" },
                    new SensorSetting { Name = "Tip", Value = "ACU_101" }
                }

            };


            // The sub-sensor number is kept as text, just as the parser keeps it.
            var subSensor1 = new SubSensor
            {
                Name = "Bus.Aws.SOS",
                SubSensorNumber = "3",
                SubSensorSetting = new[]
                {
                    new SensorSetting { Name = "SOS Timer", Value = "Ready" },
                    new SensorSetting { Name = "Status", Value = "Nije Aktivan" },
                    new SensorSetting { Name = "HW ID", Value = "Not available" }
                }
            };

            // Holds both sub-sensors and a ten-item settings list, which gives the report a long
            // list to lay out.
            var busAws = new Sensor
            {
                Name = "Bus.Aws",
                Port = "BUS",
                Value = "Sve je u redu",
                SubSensors = new[]
                {
                    test,
                    subSensor1,
                },
                SensorSetting = new[]
                {
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                    new SensorSetting { Name = "Bravica", Value = "ON" },
                }
            };

            // Sample horizon entry with an empty port and an explicitly empty sub-sensor array.
            var busImmob = new Sensor
            {
                Name = "BUSIMMOB",
                Port = "",
                Value = "Not available",
                Status = true,
                SubSensors = new SubSensor[0]
            };

            // Placed in the main Sensors list, not in HorizonSensors, even though its name
            // resembles the horizon entry.
            var horizonImmob = new Sensor
            {
                Name = "HORIZONIMMOB",
                Port = "",
                Value = "Not available",
                SensorSetting = new[]
                {
                    new SensorSetting { Name = "Stranica 1", Value = "Not available" },
                    new SensorSetting { Name = "Stranica 2", Value = "Not available" },
                }
            };


            // The horizon list holds one sensor and the main list holds two, matching the two
            // arrays Build fills from separate keys.
            var res = new CustomSensorBlock
            {
                HorizonSensors = new[] { busImmob },
                Sensors = new[] { busAws, horizonImmob }
            };

            return res;
        }

        /// <summary>
        /// Sample digital block with three sensors. One has an empty value, showing how a blank
        /// reading looks in the report.
        /// </summary>
        private static SensorBlock SetData_DigitalSensorBlock()
        {
            var IridiumSbdLinkStatus = new Sensor
                { Name = "Iridium SBD Link Status", Port = "Semafor", Value = "Connected", Status = false };
            var ActiveAlarm = new Sensor
                { Name = "Active Alarm", Port = "TCPIP0", Value = "Inactive", Status = false };
            var GSMGSMModemStatus = new Sensor
            { Name = "GSM/GSM Modem Status", Port = "TCP/IP", Value = "", Status = true };

            var block = new SensorBlock();
            block.Sensors = new[]
            {
               IridiumSbdLinkStatus,
               ActiveAlarm,
               GSMGSMModemStatus
            };

            return block;
        }

        /// <summary>
        /// Sample CAN block with six sensors that share one port string and use values 10 through
        /// 60 in steps of 10.
        /// </summary>
        private static SensorBlock SetData_CanSensorBlock()
        {
            var block = new SensorBlock();
            block.Sensors = new[]
            {
                new Sensor { Name = "Temperatura motora", Port = "0x16BA55F9", Value = "10", Status = true },
                new Sensor { Name = "Brzina vozila", Port = "0x16BA55F9", Value = "20", Status = false },
                new Sensor { Name = "Broj obrtaja motora", Port = "0x16BA55F9", Value = "30", Status = true },
                new Sensor { Name = "VIN", Port = "0x16BA55F9", Value = "40", Status = false },
                new Sensor { Name = "Silein na pedal gasa", Port = "0x16BA55F9", Value = "50", Status = false },
                new Sensor { Name = "Default", Port = "0x16BA55F9", Value = "60", Status = true }
            };

            return block;
        }

        /// <summary>
        /// Scans every key and compares its ToString text to key with case-sensitive ordinal
        /// equality, so "Name" does not match "name". Each call walks the whole key set, so a parse
        /// costs roughly fields times keys comparisons.
        /// </summary>
        private static bool CheckIfTableContainsKey(LuaTable table, string key)
        {
            foreach (var keyLua in table.Keys)
            {
                if (keyLua.ToString() == key)
                {                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every key as a double and sorts them in ascending order. The cast unboxes, so
        /// each key must be a boxed double, which holds when the table is a plain Lua array indexed
        /// by numbers.
        /// </summary>
        private static List<double> GetLuaNumbersFromTable(LuaTable table)
        {
            List<double> nums = new List<double>();
            foreach (var keyLua in table.Keys)
            {
                // Unboxing works only for the exact boxed type double, so a key of any other type
                // throws here.
                nums.Add((double)keyLua);
            }
            // The sort gives the index order the collection parsers depend on. For example, keys
            // 2, 1 become 1, 2.
            nums.Sort();
            return nums;
        }
        #endregion
    }
}
