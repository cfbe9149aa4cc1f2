namespace ScoutConfig.Windows {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        private sealed class cw {
            public MainWindow.cv parentScope;
            public ScoutConfig.Terminal.DeviceInformation dtInfo;

            public bool MatchesNetNumber(ScoutConfig.Terminal.ScoutDevice x) => x.NetNumber == dtInfo.NetNumber;

            public bool MatchesNetNumberAlt(ScoutConfig.Terminal.ScoutDevice x) => x.NetNumber == dtInfo.NetNumber;
        }
        
        private sealed class cx {
            public ScoutConfig.Terminal.DeviceInformation information;

            public bool MatchesIdentificator(ScoutConfig.Terminal.DeviceInformation x) => x.Identificator.Equals(information.Identificator);

            public bool MatchesIdentificatorAlt(ScoutConfig.Terminal.DeviceInformation x) => x.Identificator.Equals(information.Identificator);
        }
        
        private sealed class cy {
            public Scout.Common.Libraries.Data.UniqueTerminalId terminalId;
            public bool oneTaskFinished;
            public object lockObject;
            public MainWindow owner;

            public void OnFirstTaskFinished() {
                lock (lockObject) {
                    if (oneTaskFinished)
                        owner.Ft2ovcNpGh.TerminalReset(terminalId);
                    else
                        oneTaskFinished = true;
                }
            }

            public void OnSecondTaskFinished() {
                lock (lockObject) {
                    if (oneTaskFinished)
                        owner.Ft2ovcNpGh.TerminalReset(terminalId);
                    else
                        oneTaskFinished = true;
                }
            }
        }
    }
}
