/*
 * Collects configuration tasks keyed by signature in two steps: Add only enqueues each pair, and
 * FillValues later moves the queue into the Tasks dictionary while holding a lock on that
 * dictionary. Reading Values runs FillValues first, but the indexer and ContainsKey see only
 * entries already moved, so a newly added pair is found only after Values or FillValues has run.
 */
namespace ScoutConfig.Transport.Core
{
    using System.Collections.Generic;
    using ScoutConfig.Transport.ConfigurationService;

    public class LocalConfigurationTasks
    {
        public readonly Dictionary<ConfigurationTasksSignature, ConfigurationTask> Tasks;

        private readonly Queue<LocalConfigurationTask> deferredTasks;

        public LocalConfigurationTasks()
        {
            Tasks = new Dictionary<ConfigurationTasksSignature, ConfigurationTask>();
            deferredTasks = new Queue<LocalConfigurationTask>();
        }

        public void Add(ConfigurationTasksSignature taskSignature, ConfigurationTask task)
        {
            deferredTasks.Enqueue(new LocalConfigurationTask(taskSignature, task));
        }

        public void Add(LocalConfigurationTask request)
        {
            deferredTasks.Enqueue(request);
        }

        public void FillValues()
        {
            lock (Tasks)
            {
                while (deferredTasks.Count > 0)
                {
                    LocalConfigurationTask request = deferredTasks.Dequeue();
                    // When a signature is queued twice, the first dequeued task is kept and later
                    // ones are dropped; for example, Add(s, a) then Add(s, b) leaves Tasks[s]
                    // equal to a.
                    if (!Tasks.ContainsKey(request.TaskSignature))
                        Tasks.Add(request.TaskSignature, request.Task);
                }
            }
        }

        public Dictionary<ConfigurationTasksSignature, ConfigurationTask> Values
        {
            get
            {
                FillValues();
                return Tasks;
            }
        }

        public ConfigurationTask this[ConfigurationTasksSignature taskinfo]
        {
            get { return Tasks[taskinfo]; }
        }

        public bool ContainsKey(ConfigurationTasksSignature taskSignature)
        {
            bool containsKey;
            lock (Tasks)
            {
                containsKey = Tasks.ContainsKey(taskSignature);
            }
            return containsKey;
        }
    }
}
