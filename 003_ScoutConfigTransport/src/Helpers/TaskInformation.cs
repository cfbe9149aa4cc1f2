/*
 * Presents one configuration task to data-bound views: it holds a task signature and a task and
 * exposes their values as localized captions. PropertyChanged fires when either object is
 * replaced, and a UniqueID change on the signature is forwarded under the name SerialId.
 * ConfigurationTasksTypeCaption and CurrentStateCaption map enum values to resource strings and
 * fall back to the enum name for any value without a case. ToString combines the signature's
 * serial and net numbers with both captions.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Properties;

namespace ScoutConfig.Transport.Helpers
{
    public class TaskInformation : INotifyPropertyChanged
    {
        private ConfigurationTasksSignature _taskSignature;
        
        public ConfigurationTasksSignature TaskSignature
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get { return _taskSignature; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            set
            {
                // Removing the handler before adding it means that assigning the same signature
                // twice leaves one subscription, not two. The setter dereferences value, so null
                // is not accepted.
                value.PropertyChanged -= TaskSignaturePropertyChanged;
                _taskSignature = value;
                _taskSignature.PropertyChanged += TaskSignaturePropertyChanged;
                OnPropertyChanged("TaskSignature");
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        void TaskSignaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Signature changes other than UniqueID are not forwarded.
            if (e.PropertyName=="UniqueID")
            {
                OnPropertyChanged("SerialId");
            }
        }

        public string Time
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get { return _taskSignature.CreateDate.ToLongTimeString(); }
        }

        private ConfigurationTask _task;
        
        public ConfigurationTask Task
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get { return _task; }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            set
            {
                _task = value;
                
                // Only "Task" is raised, so bindings to CurrentStateCaption refresh only when they
                // re-read after this notification.
                OnPropertyChanged("Task");
                
            }
        }

        public string ConfigurationTasksTypeCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                var ss = TaskSignature;
                // Any task type without a case returns its enum name unlocalized.
                switch (ss.ConfigurationTasksType)
                {
                    case ConfigurationTasksType.ClearPassword:
                        return Resources.ClearPassword;
                    case ConfigurationTasksType.GetDebugData:
                        return Resources.GetDebugData;
                    case ConfigurationTasksType.GetEventsLog:
                        return Resources.GetEventsLog;
                    case ConfigurationTasksType.SetId:
                        return Resources.SetId;
                    case ConfigurationTasksType.SetPassword:
                        return Resources.SetPassword;
                    case ConfigurationTasksType.SetWorkMode:
                        return Resources.SetWorkMode;
                    case ConfigurationTasksType.UpdateFirmWare:
                        return Resources.UpdateFirmWare;
                    case ConfigurationTasksType.UpdateMainConfig:
                        return Resources.UpdateMainConfig;
                    case ConfigurationTasksType.UpdateWireConfig:
                        return Resources.UpdateWireConfig;
                    case ConfigurationTasksType.Reset:
                        return Resources.Reset;
                    case ConfigurationTasksType.TransferFile:
                        return Resources.TransferFile;
                    case ConfigurationTasksType.GetNodeInfo:
                        return Resources.GetNodeInfo;
                    case ConfigurationTasksType.SendCommand:
                        return Resources.SendCommand;
                    case ConfigurationTasksType.GetTerminalList:
                        return Resources.GetTerminalList;
                    case ConfigurationTasksType.GetDebugMessages:
                        return Resources.GetDebugMessages;
                    case ConfigurationTasksType.GetDebugInfo:
                        return Resources.GetDebugInfo;
                    default:
                        return TaskSignature.ConfigurationTasksType.ToString();
                }
                
            }
        }

        public string CurrentStateCaption
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            get
            {
                // Task and Task.State must be set before this is read; ToString checks State for
                // null before calling it.
                switch (Task.State.ConfigurationState)
                {
                    case ConfigurationState.Aborted:
                        return Resources.Aborted;
                    case ConfigurationState.Finished:
                        return Resources.Finished;
                    case ConfigurationState.Flashing:
                        return Resources.Flashing;
                    case ConfigurationState.Unavailable:
                        return Resources.Unavailable;
                    case ConfigurationState.Waiting:
                        return Resources.Waiting;
                    default:
                        return Task.State.ConfigurationState.ToString();
                }

            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public TaskInformation(ConfigurationTasksSignature taskSignature, ConfigurationTask task)
        {
            // Assigning through the properties sets up the signature subscription and raises both
            // notifications during construction.
            TaskSignature = taskSignature;
            Task = task;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public override string ToString()
        {
            // With serial 123, net number 8, type SetId, state Waiting and ProcessState 0.5, the
            // result is the serial, net number and caption joined by dots, then the state caption
            // and the percent-formatted progress, separated by tabs. A null State prints "null" in
            // both last fields.
            return string.Format("{0}.{1}.{2}:\t{3}\t {4}", TaskSignature.UniqueID.SerialId,TaskSignature.UniqueID.NetNumber,this.ConfigurationTasksTypeCaption, Task.State==null?"null":this.CurrentStateCaption,Task.State==null?"null":Task.State.ProcessState.ToString("P"));
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a concurrent unsubscribe between the
            // check and the call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
