/*
 * Helper extensions for the configuration tool: a Telerik grid column builder, little-endian
 * splitting and hex formatting of 16-bit values and byte arrays, a display string for a terminal
 * identifier, and a field-by-field comparison of task signatures. The methods are independent of
 * each other, apart from ToByteArray reusing Lobyte and Hibyte.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Scout.Common.Libraries.Data;
using Scout.MT600.Common.ErrorLog;
using ScoutConfig.Transport.ConfigurationService;
using Telerik.Windows.Controls;


namespace ScoutConfig.Common
{
    public static class ExtensionsClass
    {
        public static void AddTextColumn(this ICollection<GridViewColumn> columns,
                                         string header, string bindingName)
        {
            // The binding is one-way, so edits in the grid are not written back to the bound
            // member. Name and UniqueName both reuse the binding path.
            var column = new GridViewDataColumn
            {
                Header = header,
                CellTemplate = new DataTemplate(typeof(string)),
                DataMemberBinding = new Binding(bindingName)
                {
                    Mode = BindingMode.OneWay,
                    AsyncState = true
                },
                CellEditTemplate = new DataTemplate(typeof(string)),
                Name = bindingName,
                UniqueName = bindingName
            };
            // Any exception from Add is logged through ErrorLogClass and swallowed, so the caller
            // carries on without that column.
            try
            {
                columns.Add(column);
            }
            catch(Exception ex)
            {
                ErrorLogClass.OnGetError(ex);
            }
        }

        public static Byte Lobyte(this UInt16 value)
        {
            // Keeps the low 8 bits, so 0x1234 gives 0x34.
            return  Convert.ToByte(value & 255);
        }

        public static Byte Hibyte(this UInt16 value)
        {
            // Shift binds tighter than &, so this is (value >> 8) & 255, and 0x1234 gives 0x12.
            return Convert.ToByte(value >> 8 & 255);
        }

        public static Byte[] ToByteArray(this UInt16 value)
        {
            // The low byte comes first (little-endian), so 0x1234 becomes { 0x34, 0x12 }.
            return new[] { value.Lobyte(), value.Hibyte() };
        }

        public static String ToHexString(this UInt16 value)
        {
            var hexString = value.ToString("X");
            // "X" gives no leading zeros, so the result is padded to four digits: 0xAB becomes
            // "00AB". A UInt16 never needs more than four.
            while (hexString.Length < 4)
            {
                hexString = hexString.Insert(0, "0");
            }

            return hexString;
        }

        public static String ToHexString(this Byte[] arr)
        {
            String temp = "";
            for (int i = 0; i < arr.Length; i++)
            {
                // Each byte gives two uppercase digits and a space, and the trailing space is
                // kept: { 0x0A, 0xFF } gives "0A FF ". An empty array gives an empty string.
                temp += arr[i].ToString("X2") + " ";
            }
            
            return temp;
        }

        public static String ExToString(this UniqueTerminalId terminalId)
        {
            return "ID: " + terminalId.SerialId + " (" + terminalId.NetNumber + ")";
        }

        public static Boolean Equal(this ConfigurationTasksSignature taskInfo, ConfigurationTasksSignature taskInfo1)
        {
            // Type and creation date are compared first, and UniqueID only when both match. Both
            // arguments must be non-null.
            if (taskInfo.ConfigurationTasksType == taskInfo1.ConfigurationTasksType
                && taskInfo.CreateDate == taskInfo1.CreateDate)
                return taskInfo.UniqueID.Equals(taskInfo1.UniqueID);

            return false;
        }
    }
}
