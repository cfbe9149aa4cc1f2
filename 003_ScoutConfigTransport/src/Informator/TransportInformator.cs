/*
 * Takes batches of server event records from a caller, copies them into a concurrent queue, and
 * empties that queue on a background worker that decodes each record's bytes by its type and
 * raises the matching event. GetDeviceEventInfoQueue fills the queue, and ExecuteEvents, handed to
 * the worker in the constructor, empties it in batches of up to 1000 records. Data packs are
 * collected over a batch and handed out once at its end, both grouped per terminal and as one
 * overall list. Dispose sets a flag that stops processing at the next record and halts the worker.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Scout.Common.Libraries.Data;
using Scout.MT600;
using Scout.MT600.Packs;
using Scout.MT600.PackTransport;
using Scout.MT600.ServerAdditionals;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Helpers;
using ScoutConfig.Transport.Worker;

namespace ScoutConfig.Transport.Informator
{
    /// <summary>
    /// Класс инвормации о транспортном событии
    /// </summary>
    public class TransportInformator : ITransportInformator, IDisposable
    {
        /// <summary>
        /// Фабрика пакетов (очиток пакетов терминала)
        /// </summary>
        private readonly PacksFactory _fabric;

        /// <summary>
        /// Флаг закрытия информатора
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Очередь информации о событиях сервера
        /// </summary>
        private readonly ConcurrentQueue<DeviceEventInfo> _events;

        /// <summary>
        /// Рабочий поток событий сервера
        /// </summary>
        private readonly ScoutWorker _worker;

        /// <summary>
        /// Задержка выполнения события
        /// </summary>
        private static readonly TimeSpan Delay = TimeSpan.FromMilliseconds(100);

        #region События

        /// <summary>
        /// Изменение статуса задачи
        /// </summary>
        public event TaskStateChangedDelegate OnTaskStateChanged;

        /// <summary>
        /// Добавление комментария к задаче
        /// </summary>
        public event TaskCommentChangedDelegate OnTaskCommentChanged;

        /// <summary>
        /// Добавление новой задачи
        /// </summary>
        public event ConfigurationTaskCreatedDelegate OnConfigurationTaskCreated;

        /// <summary>
        /// Задача удалена
        /// </summary>
        public event TaskRemoveDelegate OnConfigurationTaskRemoved;

        /// <summary>
        /// Подключение терминала к серверу
        /// </summary>
        public event TerminalConnectStatusChangedDelegate OnDeviceConnect;

        /// <summary>
        /// Отключение терминала от сервера
        /// </summary>
        public event TerminalConnectStatusChangedDelegate OnDeviceDisconnect;

        /// <summary>
        /// Получение конфигурации узла
        /// </summary>
        public event GetNodeConfigDelegate OnGetNodeConfig;

        /// <summary>
        /// Добавлены пакеты
        /// </summary>
        public event AddedDataPacksDelegate OnAddedDataPacks;

        /// <summary>
        /// Получен новый режим работы терминала
        /// </summary>
        public event WorkModeChangedDelegate OnWorkModeChanged;

        /// <summary>
        /// Список узлов к которым подключен сервер
        /// </summary>
        public event GetTerminalList OnGetTerminalList;

        /// <summary>
        /// Прерывание при работе сервера
        /// </summary>
        public event ErrorDelegate OnError;

        /// <summary>
        /// Получена логируемая строка с удаленного сервера
        /// </summary>
        public event GetLogStringDelegate OnGetLogString;

        /// <summary>
        /// Получены данные из сети
        /// </summary>
        public event AddedNetDataPacksDelegate OnNetAddedDataPacks;

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        public TransportInformator()
        {
            // Shared factory that ReadLocalPack uses to build pack objects from raw bytes.
            _fabric = PacksFactory.Instance;
            _events = new ConcurrentQueue<DeviceEventInfo>();
            // The factory and queue are assigned before this point, since the worker runs
            // ExecuteEvents, which reads both fields; Delay is passed along with it.
            _worker = WorkerController.Instance.StartWorker(Delay, ExecuteEvents);
            _worker.Start();
        }

        /// <summary>
        /// Закрытие информатора
        /// </summary>
        public void Dispose()
        {
            // The flag is set before the worker stops, so a batch already running returns at its
            // next record check instead of raising more events; records it had already dequeued
            // are dropped.
            _disposed = true;
            _worker.Stop();
        }

        /// <summary>
        /// Задание очереди событий сервера
        /// </summary>
        /// <param name="events">Очередьсобытий сервера</param>
        public void GetDeviceEventInfoQueue(Queue<DeviceEventInfo> events)
        {
            // A null queue is ignored and nothing is added.
            if (events == null)
            {
                return;
            }

            // Empties the caller's queue: when this returns, the caller's Queue holds nothing, and
            // the internal queue holds the results of Clone rather than the caller's instances.
            while (events.Count != 0)
            {
                _events.Enqueue(events.Dequeue().Clone());
            }
        }

        /// <summary>
        /// Обработка сообщений сервера
        /// </summary>
        public void ExecuteEvents()
        {
            // Repeats batches until the queue is empty, so records added while a batch runs are
            // handled in a later pass; for example, 2500 queued records are handled as batches of
            // 1000, 1000 and 500.
            while (_events.Count != 0)
            {
                var count = 1000;
                try
                {
                    // These collections are created anew for each batch, so packs are handed out
                    // per batch, never across batches.
                    var packs = new Dictionary<UniqueTerminalId, List<BasePack>>();
                    var global_packs = new List<BasePack>();
                    var list = new List<DeviceEventInfo>();
                    while (_events.Count > 0 && count != 0)
                    {
                        // Checked before each dequeue, so disposing stops collection without
                        // taking more records.
                        if (_disposed)
                        {
                            return;
                        }

                        DeviceEventInfo @event;
                        // A failed dequeue ends collection early, and the batch goes on with the
                        // records it already holds.
                        if (!_events.TryDequeue(out @event))
                        {
                            break;
                        }

                        list.Add(@event);
                        count--;
                    }

                    foreach (var @event in list)
                    {
                        if (_disposed)
                        {
                            return;
                        }

                        // Types without a case here are skipped. Each case reads the payload only
                        // when a handler is attached, so records for events nobody listens to are
                        // discarded unread.
                        switch (@event.Type)
                        {
                            case DeviceEventInfoType.ConfigurationTaskStateChanged:
                                if (OnTaskStateChanged != null)
                                {
                                    // Payload layout for this type: a task state followed by a
                                    // task signature.
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    var state = reader.ReadConfigurationTaskStateFromStream();
                                    var signature = reader.ReadConfigurationTasksSignatureFromStream();
                                    reader.Close();
                                    stream.Close();
                                    OnTaskStateChanged(state, signature);
                                }
                                break;
                            case DeviceEventInfoType.ConfigutrationTaskAddComment:
                                if (OnTaskCommentChanged != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    // Payload layout: a 4-byte length read with BitConverter in
                                    // machine byte order, then that many UTF-8 bytes of text, then
                                    // a signature; a length of 5 takes the next 5 bytes as the
                                    // message. Fewer than 4 bytes makes BitConverter throw, which
                                    // ends the batch in the catch below.
                                    var length = BitConverter.ToInt32(reader.ReadBytes(4), 0);
                                    var message = Encoding.UTF8.GetString(reader.ReadBytes(length));
                                    var signature = reader.ReadConfigurationTasksSignatureFromStream();
                                    reader.Close();
                                    stream.Close();
                                    OnTaskCommentChanged(message, signature);
                                }
                                break;
                            case DeviceEventInfoType.ConfigurationTaskCreated:
                                if (OnConfigurationTaskCreated != null)
                                {
                                    using (var stream = new MemoryStream(@event.Data))
                                    using (var reader = new BinaryReader(stream))
                                    {
                                        var signature = reader.ReadConfigurationTasksSignatureFromStream();
                                        OnConfigurationTaskCreated(signature);
                                    }
                                }
                                break;
                            case DeviceEventInfoType.ConfigurationTaskRemoved:
                                if (OnConfigurationTaskRemoved != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    var signature = reader.ReadConfigurationTasksSignatureFromStream();
                                    reader.Close();
                                    stream.Close();
                                    OnConfigurationTaskRemoved(signature);
                                }
                                break;
                            case DeviceEventInfoType.DeviceConnected:
                                if (OnDeviceConnect != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    // Connect and disconnect payloads hold only the terminal id.
                                    var terminal_id = reader.ReadUniqueTerminalIdFromStream();
                                    reader.Close();
                                    stream.Close();
                                    OnDeviceConnect(terminal_id);
                                }
                                break;
                            case DeviceEventInfoType.DeviceDisconnected:
                                if (OnDeviceDisconnect != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    var terminal_id = reader.ReadUniqueTerminalIdFromStream();
                                    reader.Close();
                                    stream.Close();
                                    OnDeviceDisconnect(terminal_id);
                                }

                                break;
                            case DeviceEventInfoType.DeviceConfigurationReceived:
                                if (OnGetNodeConfig != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    var terminal_id = reader.ReadUniqueTerminalIdFromStream();
                                    // The node configuration follows the terminal id in the same
                                    // stream.
                                    var config = Node.ReadNodeFromStream(reader);
                                    reader.Close();
                                    stream.Close();
                                    OnGetNodeConfig(terminal_id, config);
                                }
                                break;
                            case DeviceEventInfoType.DataPackReceived:
                                // Packs are decoded when either pack event has a handler, because
                                // the two events receive different selections of the same packs.
                                if (OnAddedDataPacks != null || OnNetAddedDataPacks != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);

                                    var terminal_id = reader.ReadUniqueTerminalIdFromStream();

                                    // Everything after the terminal id is the pack; when nothing
                                    // follows, an empty array is passed on.
                                    var bytes = new byte[0];
                                    if (reader.BaseStream.Length - reader.BaseStream.Position > 0)
                                    {
                                        bytes = reader.ReadBytes((int) (reader.BaseStream.Length - reader.BaseStream.Position));
                                    }
                                    reader.Close();
                                    stream.Close();
                                    // A null result from ReadLocalPack means this record adds no
                                    // pack to either list.
                                    var bp = PackTransport.ReadLocalPack(bytes, _fabric);
                                    if (bp != null)
                                    {
                                        // Every decoded pack goes into the overall list, whatever
                                        // the filter below decides.
                                        global_packs.Add(bp);
                                        // Because && binds tighter than ||, a pack is dropped from
                                        // the per-terminal lists when its sender or receiver is
                                        // missing, or when both are below 9. Sender 3 and receiver
                                        // 12 is kept; sender 3 and receiver 5 is dropped.
                                        if (!bp.LocalSender.HasValue || !bp.LocalReceiver.HasValue || bp.LocalSender.Value < 9 && bp.LocalReceiver.Value < 9)
                                        {
                                            bp = null;
                                        }
                                    }

                                    if (bp != null)
                                    {
                                        // Packs are grouped under their terminal id, in the order
                                        // their records were dequeued.
                                        if (packs.ContainsKey(terminal_id))
                                        {
                                            packs[terminal_id].Add(bp);
                                        }
                                        else
                                        {
                                            packs.Add(terminal_id, new List<BasePack> {bp});
                                        }
                                    }
                                }
                                break;
                            case DeviceEventInfoType.WorkModeChanged:
                                if (OnWorkModeChanged != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    var terminal_id = reader.ReadUniqueTerminalIdFromStream();
                                    // The mode is the single byte after the terminal id and goes
                                    // to the handler unconverted.
                                    var mode = reader.ReadByte();
                                    reader.Close();
                                    stream.Close();
                                    OnWorkModeChanged(terminal_id, mode);
                                }
                                break;
                            case DeviceEventInfoType.TerminalListReceived:
                                if (OnGetTerminalList != null)
                                {
                                    ConfigurationTerminalInfo[] list_terminalinfo;
                                    using (var stream = new MemoryStream(@event.Data))
                                    {
                                        // The list comes from the server, so only its own types are bound.
                                        var formatter = new BinaryFormatter { Binder = new TerminalListBinder() };
                                        // "as" gives null when the root object is not a
                                        // ConfigurationTerminalInfo array, and then no event is
                                        // raised.
                                        list_terminalinfo = formatter.Deserialize(stream) as ConfigurationTerminalInfo[];
                                        stream.Close();
                                    }
                                    if (list_terminalinfo != null)
                                    {
                                        // Unlike the other events, this handler gets the
                                        // informator as sender plus an argument object.
                                        OnGetTerminalList(this, new GetTerminalListEventArgs { Terminals = list_terminalinfo });
                                    }
                                }
                                break;
                            case DeviceEventInfoType.LogStringReceived:
                                if (OnGetLogString != null)
                                {
                                    var stream = new MemoryStream(@event.Data);
                                    var reader = new BinaryReader(stream);
                                    // BinaryReader.ReadString reads a string with a length prefix;
                                    // the byte after it is cast to LogTypes as it stands.
                                    var logstr = reader.ReadString();
                                    var logtypeb = reader.ReadByte();

                                    reader.Close();
                                    stream.Close();

                                    OnGetLogString(logstr, (LogTypes) logtypeb);
                                }

                                break;
                        }
                    }

                    // The Where predicate ignores the pair: it yields every terminal when
                    // OnAddedDataPacks has a handler and none when it has none. The handler is
                    // called once per terminal with all of that terminal's kept packs.
                    foreach (var p in packs.Where(pair => OnAddedDataPacks != null))
                    {
                        OnAddedDataPacks(p.Key, p.Value);
                    }

                    // With a handler attached, this is raised once per batch even when the list is
                    // empty.
                    if (OnNetAddedDataPacks != null)
                    {
                        OnNetAddedDataPacks(global_packs);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception while decoding or in a handler ends the current batch: later
                    // records in the list are skipped and the packs gathered so far are not handed
                    // out. The outer loop then continues with the next batch. Exceptions thrown by
                    // OnError handlers are swallowed so that processing goes on.
                    try
                    {
                        if (OnError != null)
                        {
                            OnError(exception);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Binds only what a terminal list holds: the project's own types, primitives, strings,
        /// dates and the generic collections of them. Any other type named in the bytes is refused.
        /// </summary>
        private sealed class TerminalListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError set to true, a type name that cannot be resolved throws
                // instead of returning null; the exception ends deserialization.
                var type = Type.GetType(typeName + ", " + assemblyName, true);
                if (!IsTerminalListType(type))
                {
                    throw new SerializationException("A terminal list does not hold " + typeName);
                }
                return type;
            }

            private static bool IsTerminalListType(Type type)
            {
                // An array is judged by its element type, so ConfigurationTerminalInfo[] passes
                // when ConfigurationTerminalInfo does.
                if (type.IsArray)
                {
                    return IsTerminalListType(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    // A generic type passes only when it comes from System.Collections.Generic and
                    // all of its type arguments pass, so List<string> passes and
                    // Dictionary<string, Uri> fails on Uri.
                    return type.Namespace == "System.Collections.Generic" && type.GetGenericArguments().All(IsTerminalListType);
                }
                // Namespace is null for types outside any namespace, so "?? \"\"" keeps StartsWith
                // from being called on null. Types that are not primitive and have no case here,
                // such as decimal, are refused.
                return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || (type.Namespace ?? "").StartsWith("Scout");
            }
        }
    }
}
