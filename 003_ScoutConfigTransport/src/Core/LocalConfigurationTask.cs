/*
 * Pairs a configuration task signature with its task so both can be queued as one item by
 * LocalConfigurationTasks until they are copied into its dictionary.
 */
namespace ScoutConfig.Transport.Core
{
    using ScoutConfig.Transport.ConfigurationService;

    public class LocalConfigurationTask
    {
        private ConfigurationTasksSignature taskSignature;
        private ConfigurationTask task;

        /// <summary>
        /// Both values are stored exactly as passed, with no null check.
        /// </summary>
        public LocalConfigurationTask(ConfigurationTasksSignature taskSignature, ConfigurationTask task)
        {
            this.TaskSignature = taskSignature;
            this.Task = task;
        }

        public ConfigurationTasksSignature TaskSignature
        {
            get { return this.taskSignature; }
            set { this.taskSignature = value; }
        }

        public ConfigurationTask Task
        {
            get { return this.task; }
            set { this.task = value; }
        }
    }
}
