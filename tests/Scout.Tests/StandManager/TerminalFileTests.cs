using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Scout.MT600.Configuration;
using Scout.MT600.Packs;
using Scout.MT600.Packs.Enums;
using ScoutConfig.ControlsExtensions.Views.Identity;
using ScoutConfig.LogicScriptPanel;
using Xunit;

namespace Scout.Tests.StandManager
{
    /// <summary>
    /// The identity-file and logic-script views write a file to the terminal and read it back
    /// through LuaAdapter on a worker thread that ends in a message box (WPF); that thread's
    /// calls run here as it makes them on a local connection. The view models keep a WPF
    /// Dispatcher, so their file methods run on objects made without a constructor.
    /// </summary>
    [Collection("Stand")]
    public class TerminalFileTests
    {
        private readonly StandFixture _f;

        public TerminalFileTests(StandFixture fixture)
        {
            _f = fixture;
            _f.Serial.Ready();
        }

        /// <summary>
        /// As WriteToDeviceExecute of both views: the command mode for the write, the earlier mode
        /// after it; then as ReadFromDeviceExecute.
        /// </summary>
        private byte[] WriteAndReadBack(byte[] data, TransferFileType type)
        {
            var mode = (WorkModes)_f.Adapter.LuaGetWorkMode();
            if (mode != WorkModes.PackTransportMode)
            {
                _f.Adapter.LuaSetWorkMode((int)WorkModes.PackTransportMode);
            }
            Assert.True(_f.Adapter.LuaTransferFileData(data, (byte)type));
            _f.Adapter.LuaSetWorkMode((int)mode);
            Assert.Equal(data, _f.Serial.Terminal.Files[type]);
            _f.Serial.Ready();
            return (byte[])_f.Adapter.LuaGetFile((byte)type, null, 900000)["TransferFile"];
        }

        private static T Call<T>(object target, string method, params object[] arguments)
        {
            return (T)target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        [Fact]
        public void IdentityListWrittenIsReadBackAndSavedAsIdfAndCsv()
        {
            var cards = new List<Identificator> { new Identificator(0x03, new byte[] { 1, 2, 3, 4, 5, 6, 7 }), new Identificator(0x80, new byte[] { 9, 8, 7, 6 }) };
            var data = IdentityFile.GetFileData(cards);
            var read = IdentityFile.ReadFromData(WriteAndReadBack(data, TransferFileType.WhiteList));
            Assert.Equal(cards.OrderBy(c => c.Length).Select(c => c.Data), read.OrderBy(c => c.Length).Select(c => c.Data));

            var view = (IdentityFileViewModel)RuntimeHelpers.GetUninitializedObject(typeof(IdentityFileViewModel));
            view.Identities = new ObservableCollection<IdentificatorViewModel>(read.Select(c => new IdentificatorViewModel(c)));
            var file = Path.Combine(Path.GetTempPath(), "ids-" + Guid.NewGuid().ToString("N"));
            Call<object>(view, "SaveDataToFile", file + ".idf", data);
            Call<object>(view, "SaveDataToFile", file + ".csv", data);
            Assert.Equal(data, File.ReadAllBytes(file + ".idf"));
            var rows = File.ReadAllLines(file + ".csv");
            File.Delete(file + ".idf");
            File.Delete(file + ".csv");
            Assert.Equal(3, rows.Length);
            // The grid shows an id from its last byte; the first card is a driver and a fueler.
            Assert.StartsWith("07060504030201 ; True ; True ;False", rows[1]);
        }

        [Fact]
        public void LogicScriptWrittenIsReadBack()
        {
            var view = (LogicScriptViewModel)RuntimeHelpers.GetUninitializedObject(typeof(LogicScriptViewModel));
            StandFixture.Set(view, "_scriptVersion", (byte)1);
            const string script = "if in1 > 5 then out1 = 1 & sms = +79001234567, \"дверь\" else out1 = 0;";
            var data = Call<byte[]>(view, "WriteToData", script);
            Assert.Equal(script, Call<string>(view, "ReadFromData", WriteAndReadBack(data, TransferFileType.LogicScript)));
        }
    }
}
