/*
 * Saves and loads OnlineCheckSettings as a binary file in a Settings folder under the current
 * working directory. Write always emits the newest layout: an Int32 version followed by seven
 * length-prefixed strings in a fixed order. Read checks that leading version and hands the reader
 * to a matching per-version method, so version 1 files still load.
 */
using System.IO;

namespace LorlaTor.ControlsExtensions.Views.OnlineCheck.Settings
{
    public static class OnlineCheckSettingsSerializer
    {
        /// <summary>
        /// Write stamps this value on every file, and ReadV002 must read the same field layout that
        /// Write produces.
        /// </summary>
        private const int Version = 2;

        public static OnlineCheckSettings Read()
        {
            var settings = new OnlineCheckSettings();

            // The path comes from the process working directory, not the executable's folder, so
            // starting from another folder finds no file.
            var path = Directory.GetCurrentDirectory() + @"\Settings";
            var fileName = path + @"\Online_Сheck.bs";

            // A missing file yields a fresh instance whose properties are all null.
            if (File.Exists(fileName))
            {
                using (var reader = new BinaryReader(new FileStream(fileName, FileMode.Open)))
                {
                    var version = reader.ReadInt32();

                    if (version == 1)
                        return ReadV001(reader);

                    if (version == 2)
                        return ReadV002(reader);

                    // Any other value, such as 3, throws instead of guessing a layout.
                    throw new System.Exception("Unknown version");
                }
            }
            else
                return settings;
        }

        public static void Write(OnlineCheckSettings settings)
        {
            var path = Directory.GetCurrentDirectory() + @"\Settings";
            var fileName = path + @"\Online_Сheck.bs";

            // Creates the folder if absent, since opening a file in a missing directory throws.
            Directory.CreateDirectory(path);
            using (var writer = new BinaryWriter(new FileStream(fileName, FileMode.OpenOrCreate)))
            {
                // The fields below must stay in the order ReadV002 reads them.
                writer.Write(Version);
                // Null values, and a null settings object, are written as empty strings, so
                // reading back gives "" where null was saved.
                writer.Write(settings != null && settings.FullName != null ? settings.FullName : string.Empty);
                writer.Write(settings != null && settings.PhoneNumber != null ? settings.PhoneNumber : string.Empty);
                writer.Write(settings != null && settings.PerformingСompany != null ? settings.PerformingСompany : string.Empty);
                writer.Write(settings != null && settings.SimNumber != null ? settings.SimNumber : string.Empty);
                writer.Write(settings != null && settings.WorkNumber != null ? settings.WorkNumber : string.Empty);
                writer.Write(settings != null && settings.TerminalId != null ? settings.TerminalId : string.Empty);
                writer.Write(settings != null && settings.Comment != null ? settings.Comment : string.Empty);
            }
        }

        /// <summary>
        /// Version 1 files hold only the first four fields, so WorkNumber, TerminalId and Comment
        /// stay null.
        /// </summary>
        private static OnlineCheckSettings ReadV001(BinaryReader reader)
        {
            var fullName = reader.ReadString();
            var phoneNumber = reader.ReadString();
            var performingСompany = reader.ReadString();
            var simNumber = reader.ReadString();

            var settings = new OnlineCheckSettings()
            {
                FullName = fullName,
                PhoneNumber = phoneNumber,
                PerformingСompany = performingСompany,
                SimNumber = simNumber
            };
            return settings;
        }

        /// <summary>
        /// A file that ends early makes ReadString throw EndOfStreamException.
        /// </summary>
        private static OnlineCheckSettings ReadV002(BinaryReader reader)
        {
            var fullName = reader.ReadString();
            var phoneNumber = reader.ReadString();
            var performingСompany = reader.ReadString();
            var simNumber = reader.ReadString();
            var workNumber = reader.ReadString();
            var terminalId = reader.ReadString();
            var comment = reader.ReadString();

            var settings = new OnlineCheckSettings()
            {
                FullName = fullName,
                PhoneNumber = phoneNumber,
                PerformingСompany = performingСompany,
                SimNumber = simNumber,
                WorkNumber = workNumber,
                TerminalId = terminalId,
                Comment = comment,
            };
            return settings;
        }
    }
}
