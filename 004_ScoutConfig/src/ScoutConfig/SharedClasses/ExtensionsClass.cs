/*
 * Extension helpers for the configuration UI: adding read-only text columns to a Telerik grid,
 * splitting and hex-formatting 16-bit values and byte arrays, formatting a terminal id, and
 * comparing task signatures; none keeps state.
 */
using System;
using System.Collections.Generic;
using Scout.Common.Libraries.Data;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace ScoutConfig.SharedClasses
{
    /// <summary>
    ///     Класс расширений для классов
    /// </summary>
    public static class ExtensionsClass
    {
        /// <summary>
        ///     Добавить в коллекцию колонку таблицы с привязкой к свойству
        /// </summary>
        public static void AddTextColumn(this ICollection<GridViewColumn> columns, string header, string bindingName)
        {
            var column = new GridViewDataColumn
            {
                Header = header,
                CellTemplate = new DataTemplate(typeof(string)),
                DataMemberBinding = new Binding(bindingName)
                {
                    Mode = BindingMode.OneWay, 
                    AsyncState = true
                },
                CellEditTemplate = new DataTemplate(typeof (string)),
                Name = bindingName,
                UniqueName = bindingName
            };
            // A failing Add is logged through ErrorLogClass and swallowed, so the column is simply
            // absent.
            try
            {
                columns.Add(column);
            }
            catch (Exception e)
            {
                ErrorLogClass.OnGetError(e);
            }
        }

        public static Byte Lobyte(this UInt16 value)
        {
            // 0x1234 yields 0x34; after masking, Convert.ToByte cannot overflow.
            var value2 = Convert.ToByte(value & 0xFF);
            return value2;
        }

        public static Byte Hibyte(this UInt16 value)
        {
            // The shift comes before the mask: 0x1234 yields 0x12.
            var value1 = Convert.ToByte(value >> 8 & 0xFF);
            return value1;
        }

        public static byte[] ToByteArray(this UInt16 value)
        {
            // Low byte first: 0x1234 becomes {0x34, 0x12}.
            return new byte[] { value.Lobyte(), value.Hibyte() };
        }

        public static String ToHexString(this UInt16 value)
        {
            // The X format drops leading zeros, so 0xAB gives "AB", which the loop pads to "00AB".
            var str = value.ToString("X");
            while (str.Length < 4)
                str = str.Insert(0, "0");
            return str;
        }

        public static String ToHexString(this byte[] arr)
        {
            var str = "";
            // Bytes are unpadded and each is followed by a space: {0x0A, 0xFF} gives "A FF ", and
            // an empty array gives "".
            for (int i = 0; i < arr.Length; i++)
                str += arr[i].ToString("X") + " ";
            return str;
        }

        public static String ExToString(this UniqueTerminalId terminalId)
        {
            // Serial 5 and net number 2 give "{5.2}".
            return "{" + terminalId.SerialId + "." + terminalId.NetNumber + "}";
        }

        /// <summary>
        ///     Провести сравнение заданий по типу, значению UID и дате создания
        /// </summary>
        public static bool Equal(this ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature taskInfo,
            ScoutConfig.Transport.ConfigurationService.ConfigurationTasksSignature taskInfo1)
        {
            // All three must match; CreateDate needs the exact same value, and UniqueID uses its
            // own Equals.
            return taskInfo.ConfigurationTasksType == taskInfo1.ConfigurationTasksType
                   && taskInfo.CreateDate == taskInfo1.CreateDate
                   && taskInfo.UniqueID.Equals(taskInfo1.UniqueID);
        }
       
    }
}
