/*
 * Turns a serialized task buffer into the matching task data object. The buffer is parsed twice:
 * first as a plain ConfiguratorTaskData to read its type byte, then by the derived type's
 * constructor, which reads the whole buffer again from the start.
 */
using System.Runtime.CompilerServices;
using ScoutConfig.Transport.Transport.ScoutAppServer;

namespace ScoutConfig.Transport.Transport.ScoutAppServer
{
    public static class TaskDataFactory
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BaseConfiguratorTaskData GetTaskFromData(byte[] data)
        {
            // Throws EndOfStreamException on an empty buffer.
            var standardTask = new ConfiguratorTaskData(data);
            switch (standardTask.ServiceTaskType)
            {
                case ServiceTaskType.AbortTask:
                    return new AbortTaskTaskData(data);
                case ServiceTaskType.CreateConfigurationTask:
                    return new CreateTaskTaskData(data);
                case ServiceTaskType.GetValidTerminals:
                    return new GetValidTerminalsTaskData(data);
                case ServiceTaskType.SubscribeToTerminalDataEvents:
                    return new SubscribeToTerminalEventsTaskData(data);
                case ServiceTaskType.UnsubscribeToTerminalDataEvents:
                    return new UnsubscribeTerminalEventsTaskData(data);
                case ServiceTaskType.CreateServiceClientWorker:
                    return new CreateServiceClientWorkerTaskData(data);
                case ServiceTaskType.GetNotifications:
                    return new GetNotificationsTaskData(data);
            }
            // Types with no case here come back as the plain ConfiguratorTaskData holding only the
            // type.
            return standardTask;
        }
    }
}
