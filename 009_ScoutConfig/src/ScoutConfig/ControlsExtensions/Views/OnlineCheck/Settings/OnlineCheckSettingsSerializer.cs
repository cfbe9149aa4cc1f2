/*
 * Persists OnlineCheckSettings to a binary file named OnlineCheckSettings.ini in the process's
 * current working directory, so the file's location follows the working directory. Write always
 * emits the version-2 layout: a 32-bit version number followed by seven length-prefixed strings.
 * Read dispatches on that leading number to a per-version reader. Each reader consumes the strings
 * in exactly the order Write produced them. When no file exists, Read returns an empty settings
 * object.
 */
using System;
using System.IO;

namespace ScoutConfig.ControlsExtensions.Views.OnlineCheck.Settings
{
    public static class OnlineCheckSettingsSerializer
    {
        private const string DefaultOnlineCheckSettingsFileName = @"OnlineCheckSettings.ini";
        /// <summary>
        /// Written as the first four bytes of every file. Raise it and add a matching ReadVn branch
        /// whenever the field list in Write changes, or old files would be misread.
        /// </summary>
        private const int Version = 2;

        public static OnlineCheckSettings Read()
        {
            var settings = new OnlineCheckSettings();

            // Write rebuilds this path the same way, so both methods must agree on directory and
            // file name.
            var path = string.Concat(Directory.GetCurrentDirectory() + @"\", DefaultOnlineCheckSettingsFileName);
            if (File.Exists(path))
            {
                using (var stream = new FileStream(path, FileMode.Open))
                {
                    var br = new BinaryReader(stream);
                    // The version number alone selects the layout. A truncated file makes
                    // ReadString throw EndOfStreamException rather than return partial settings.
                    var version = br.ReadInt32();
                    switch (version)
                    {
                        case 1:
                            {
                                return ReadV1(br);
                            }
                        case 2:
                            {
                                return ReadV2(br);
                            }
                        // Any version other than 1 or 2 aborts with an exception instead of
                        // guessing at the fields.
                        default:
                            throw new Exception(
                                @"Ошибка при чтении данных онлайн-проверки. Не верная версия данных.");
                    }
                }
            }
            // With no file yet, all properties stay null; Write later turns these into empty
            // strings.
            return settings;
        }

        public static void Write(OnlineCheckSettings settings)
        {
            using (
                var stream = new FileStream(
                    string.Concat(Directory.GetCurrentDirectory() + @"\",
                        DefaultOnlineCheckSettingsFileName), FileMode.OpenOrCreate))
            {
                var br = new BinaryWriter(stream);
                br.Write(Version);
                // BinaryWriter.Write(string) rejects null, so a null settings object or null
                // property is written as an empty string, stored as a single zero length byte. The
                // order of these writes is the contract that ReadV2 reads back.
                br.Write(settings != null && settings.FullName != null ? settings.FullName : string.Empty);
                br.Write(settings != null && settings.PhoneNumber != null ? settings.PhoneNumber : string.Empty);
                br.Write(settings != null && settings.PerformingСompany != null ? settings.PerformingСompany : string.Empty);
                br.Write(settings != null && settings.SimNumber != null ? settings.SimNumber : string.Empty);
                br.Write(settings != null && settings.WorkNumber != null ? settings.WorkNumber : string.Empty);
                br.Write(settings != null && settings.TerminalId != null ? settings.TerminalId : string.Empty);
                br.Write(settings != null && settings.Comment != null ? settings.Comment : string.Empty);
            }
        }

        /// <summary>
        /// Version-1 files hold only the first four strings, so WorkNumber, TerminalId and Comment
        /// stay null when loading one.
        /// </summary>
        private static OnlineCheckSettings ReadV1(BinaryReader br)
        {
            var fullName = br.ReadString();
            var phoneNumber = br.ReadString();
            var performingСompany = br.ReadString();
            var simNumber = br.ReadString();
            return new OnlineCheckSettings
            {
                FullName = fullName,
                PhoneNumber = phoneNumber,
                PerformingСompany = performingСompany,
                SimNumber = simNumber,
            };
        }

        private static OnlineCheckSettings ReadV2(BinaryReader br)
        {
            var fullName = br.ReadString();
            var phoneNumber = br.ReadString();
            var performingСompany = br.ReadString();
            var simNumber = br.ReadString();
            var workNumber = br.ReadString();
            var terminalId = br.ReadString();
            var comment = br.ReadString();

            return new OnlineCheckSettings
            {
                FullName = fullName,
                PhoneNumber = phoneNumber,
                PerformingСompany = performingСompany,
                SimNumber = simNumber,
                WorkNumber = workNumber,
                TerminalId = terminalId,
                Comment = comment,
            };
        }
    }
}
