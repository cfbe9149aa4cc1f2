using System;
using System.Drawing;
using System.IO;
using System.Linq;
using ScoutConfig.AppServerStandIn;
using ScoutConfig.StandManagerPanel.Milage;
using ScoutConfig.Transport.Transport;
using ScoutConfig.Transport.Transport.ServerSettings;
using Xunit;

namespace Scout.Tests.StandManager
{
    [Collection("Stand")]
    public class CameraAndMileageTests
    {
        private readonly StandFixture _f;

        public CameraAndMileageTests(StandFixture fixture)
        {
            _f = fixture;
            _f.Serial.Ready();
        }

        /// <summary>
        /// DvrSettingsViewModel asks LuaAdapter for the snapshot on a task and shows it as a WPF
        /// bitmap; the adapter's part runs here.
        /// </summary>
        [Fact]
        public void SnapshotOfTheThirdCameraComesBackWhole()
        {
            var picture = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();
            _f.Serial.Terminal.Cameras[4] = picture;
            _f.Serial.Terminal.Cameras[1] = new byte[] { 1 };
            Assert.Equal(picture, _f.Adapter.LuaGetSnapshot(3));
        }

        /// <summary>
        /// LuaCreateMilageInfo picks the file in a WPF dialog and hands it to MilageInfoHelper with
        /// the server transport; the helper runs here against the server stand-in on 127.0.0.1.
        /// </summary>
        [Fact]
        public void MileageDocumentAddsTheServerMileageAndScriptsItsWriting()
        {
            using (var server = new AppServerStandIn(0))
            using (var client = new ScoutAppServerConnect("127.0.0.1", server.Port.ToString(), "stand", "pw", new NetworkSettings()))
            {
                server.AddTerminal(server.AddUser("stand", "pw"), "7001").Milage = 25.5;
                Assert.True(client.Login(out var error), error);
                var input = Path.Combine(Path.GetTempPath(), "milage-" + Guid.NewGuid().ToString("N") + ".csv");
                File.WriteAllLines(input, new[] { "TerminalId;TerminalType;MilageDate;Milage", "7001;14;01.02.2026 10:00;1000", "7002;14;bad date;5" });
                var log = new System.Collections.Generic.List<string>();
                var output = new MilageInfoHelper(client, (color, text) => log.Add(text)).CreateMilageDocument(input);
                var rows = File.ReadAllLines(output);
                File.Delete(input);
                File.Delete(output);
                Assert.Equal(2, rows.Length);
                var fields = rows[1].Split(';');
                Assert.Equal(new[] { "7001", "14", "01.02.2026 10:00:00", "1000", "1025.5" }, fields.Take(3).Concat(fields.Skip(4).Take(2)));
                // The server's sensor mileage comes in metres; the script writes the computed one.
                Assert.Equal(0.0255, double.Parse(fields[6]), 6);
                Assert.Equal("setterminalserialid(\"7001\",14) local value = { } value.Value = 1025500 setsensorvalue(10, 1, \"78\", value ) ", fields[8]);
                Assert.StartsWith("7002;14;bad date;5 ", Assert.Single(log));
            }
        }
    }
}
