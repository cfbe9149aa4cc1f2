using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using NLua;
using Scout.MT600.Configuration;
using Scout.MT600.Packs.DataPacks;
using Scout.MT600.Packs.Enums;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.ReportData;
using ScoutConfig.ControlsExtensions.Views.OnlineCheck.Settings;
using ScoutConfig.StandManagerPanel;
using Scout.Tests.Transport;
using Xunit;

namespace Scout.Tests.StandManager
{
    /// <summary>
    /// OnlineCheckViewModel (WPF) saves the installer's details, joins the online-check chunks of
    /// the resources into one script and starts it on LuaAdapter; the script runs here against the
    /// terminal stand-in. Its calls that reach WPF (the main window's lock, the steps view through
    /// the Dispatcher, the report's save dialog) are taken by a Lua prelude, and the report is
    /// built from the table the script hands over, as LuaCreateServiceReport builds it.
    /// </summary>
    [Collection("Stand")]
    public class OnlineCheckTests
    {
        private const string Prelude = "statuses = {}\n"
                                       + "function setconfiguratorlock() end\n"
                                       + "function setconfiguratorunlock() end\n"
                                       + "function setservicesteps(steps) end\n"
                                       + "function setservicestepstatus(id, status) statuses[id] = status end\n"
                                       + "function createservicereport(name, report, open) saved = report end\n";

        private readonly StandFixture _f;

        public OnlineCheckTests(StandFixture fixture)
        {
            _f = fixture;
            _f.Serial.Ready();
        }

        /// <summary>
        /// As RunOnlineCheck: the devices chunk, the steps, the main chunk last; each resource
        /// without the three bytes of its byte order mark.
        /// </summary>
        private static string Script()
        {
            var resources = new ResourceManager("ScoutConfig.Main.Properties.Resources", typeof(LuaAdapter).Assembly);
            Func<string, string> chunk = name => Encoding.UTF8.GetString(((byte[])resources.GetObject(name)).Skip(3).ToArray());
            var steps = typeof(ScoutConfig.Main.Properties.Resources).GetProperties().Select(p => p.Name).Where(n => n.EndsWith("Step")).OrderBy(n => n, StringComparer.Ordinal);
            return chunk("devices") + string.Concat(steps.Select(chunk)) + chunk("onlineCheck").Replace("dofile", "--").Replace("Path", "--");
        }

        [Fact]
        public void StepsRunAgainstTheTerminalTheReportIsMadeAndTheSmsSent()
        {
            OnlineCheckSettingsSerializer.Write(new OnlineCheckSettings
            {
                FullName = "Иванов И.И.", PhoneNumber = "+79001234567", PerformingСompany = "Монтаж-Сервис", WorkNumber = "42", TerminalId = _f.Device.SerialId
            });
            // The first input is a discrete input; it and the modem (an inner port) report.
            var input = _f.Device.Wires[0];
            input.Protocol = Protocols.DI;
            var terminal = _f.Serial.Terminal;
            terminal.Report(new StateBytePack { Type = PackType.DST, NetNumber = 8, NetPort = input.NetNumber, SensorNumber = input.Sensors[0].Number, State = 1, DateTime = DateTime.UtcNow });
            terminal.Report(new ModemStatePack
            {
                Type = PackType.MST, NetNumber = 8, NetPort = 15, DateTime = DateTime.UtcNow, SignalPower = 12,
                NetworkRegistration = ModemStatePack.NetworkRegistrationState.HomeNetwork, ServerConnect = ModemStatePack.ServerConnectState.Connected
            });
            var beeps = terminal.Beeps;

            _f.Run(Prelude + Script(), 120);
            var lua = StandFixture.Get<Lua>(_f.Adapter, "Lua");
            var statuses = ((LuaTable)lua["statuses"]).Keys.Cast<long>().ToDictionary(k => k, k => (long)((LuaTable)lua["statuses"])[k]);
            // Firmware, server port and connection, discrete input, beeper and report passed; the
            // kinds the terminal has no sensor of were not run.
            Assert.Equal(new long[] { 1, 2, 3, 6, 24, 25 }, statuses.Where(s => s.Value == 2).Select(s => s.Key).OrderBy(k => k));
            Assert.Equal(19, statuses.Count(s => s.Value == 0));
            Assert.Equal(beeps + 1, terminal.Beeps);

            // LuaCreateServiceReport: the data the report is rendered from.
            var saved = TestReportDataBuilder.Build((LuaTable)lua["saved"]);
            Assert.Equal(new[] { "Монтаж-Сервис", "Иванов И.И.", "+79001234567" }, saved.GeneralInformation.Infos.Take(3).Select(i => i.Value));
            var settings = saved.ConnectionSettings.Infos.ToDictionary(i => i.Name == "Порт" ? "Порт" + i.GetHashCode() : i.Name, i => i.Value);
            Assert.Equal("1 1.1.1.0", settings["Прошивка"]);
            Assert.Equal("соединено", settings["Статус подключения к серверу"]);
            Assert.Equal("30197", saved.ConnectionSettings.Infos[1].Value);
            var row = Assert.Single(saved.DiscreteSensors.Sensors);
            Assert.True(row.Status);
            Assert.Equal("1", row.Value);

            // SendSms: the serial, registration number, owner and comment over the modem port's SMS
            // sensor (this capabilities database has no modem port: net port 0, sensor 1 here).
            _f.Adapter.LuaSendSms(0, 8, 1, "+79001234567", _f.Device.SerialId + ", A001AA, , ");
            SerialTerminalTests.Until(() => _f.Serial.Copy(terminal.SmsSent).Any());
            var sms = _f.Serial.Copy(terminal.SmsSent).First();
            Assert.Equal(Tuple.Create("+79001234567", "7001, A001AA, , "), Tuple.Create(sms.PhoneNumber, sms.Text));
        }

        [Fact]
        public void SubSensorWithoutNameOrNumberStillGivesTheReport()
        {
            using (var lua = new Lua())
            {
                lua.DoString("t = { DiscreteSensors = { { Name = 'DIG_IN0', SubSensors = { { SubSensorSettings = {} } } } } }");
                var sensor = Assert.Single(TestReportDataBuilder.Build((LuaTable)lua["t"]).DiscreteSensors.Sensors);
                var sub = Assert.Single(sensor.SubSensors);
                Assert.Equal(Tuple.Create("", ""), Tuple.Create(sub.Name, sub.SubSensorNumber));
            }
        }
    }
}
