/*
 * Wraps a ComPortServer for terminal commands, forwarding the server's event queues to a
 * TransportInformator and its errors to OnError. The constructor subscribes to both server events,
 * and Dispose unsubscribes them and drops the server and informator. After that, any command fails
 * on the null server. Reset, work mode, password, ID, events log, debug data, valid-terminals and
 * raw commands are started with delegate BeginInvoke and return true at once; their real result is
 * discarded and failures show up only through OnError. Configuration sends, AbortTask, AskWorkMode
 * and data-event subscription run on the caller's thread instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ScoutConfig.Transport;
using ScoutConfig.Transport.ConfigurationService;
using ScoutConfig.Transport.Core;
using ScoutConfig.Transport.Informator;
using Scout.Common.Libraries.Data;

namespace ScoutConfig.StandManagerPanel
{
  public class LuaConnect
  {
    private bool disposed;
    private ComPortServer comPortServer;

    public LuaConnect(ComPortServer portServer)
    {
      // IsConnected starts false and this class never sets it; ServiceIsAvailable is the value
      // read from the server.
      IsConnected = false;
      TransportInformatorObj = new TransportInformator();
      comPortServer = portServer;
      // These handlers keep this object reachable from the server until Dispose removes them.
      comPortServer.OnGetEventsQuene += GetEventsQuene_Work;
      
      comPortServer.OnError += InvokeError;
    }

    /// <summary>
    /// The finalizer falls back to Dispose when it was never called explicitly.
    /// </summary>
    ~LuaConnect()
    {
      if (!disposed)
        Dispose();
      
    }

    public bool IsConnected { get; set; }

    public bool ServiceIsAvailable
    {
      // Reads false after Dispose, because the server reference is then null.
      get { return comPortServer != null && comPortServer.IsConnected; }
    }

    public ITransportInformator TransportInformatorObj { get; set; }

    public event ErrorDelegate OnError;

    /// <summary>
    /// The disposed flag is set only after every step succeeds. Any exception is reported through
    /// OnError rather than thrown, so a failed Dispose can be attempted again.
    /// </summary>
    public void Dispose()
    {
      try
      {
        if (!disposed)
        {
          comPortServer.OnGetEventsQuene -= GetEventsQuene_Work;
          comPortServer.OnError -= InvokeError;
          comPortServer = null;
          TransportInformatorObj.Dispose();
          TransportInformatorObj = null;
          disposed = true;
        }
      }
      catch (Exception ex)
      {
        InvokeError(ex);
      }
    }

    public bool SendUpdate(UniqueTerminalId terminalId, byte[] data)
    {
      return SendConfiguration(ConfigurationTasksType.DeviceUpdate, terminalId, data);
    }

    public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data)
    {
      return SendConfiguration(ConfigurationTasksType.DeviceUpdate, terminalId, data);
    }

    public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data)
    {
      // Unlike SendUpdate, this sends the task with the DeviceConfigWrite type.
      return SendConfiguration(ConfigurationTasksType.DeviceConfigWrite, terminalId, data);
    }

    public void SubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
    {
      comPortServer.SubscribeTerminalToDataEvents(terminalId);
    }

    public void UnsubscribeTerminalToDataEvents(UniqueTerminalId terminalId)
    {
      comPortServer.UnsubscribeTerminalToDataEvents(terminalId);
    }

    /// <summary>
    /// Public handler attached to the server's event-queue event in the constructor.
    /// </summary>
    public void GetEventsQuene_Work(Queue<DeviceEventInfo> events)
    {
      InvokeEventsQuene(events);
    }

    public bool TerminalReset(UniqueTerminalId terminalId)
    {
      Transport.Transport.ResetTerminalDelegate resetDel = SendCommandReset;
      // BeginInvoke queues SendCommandReset on a thread-pool thread, and EndInvoke is never
      // called. The true returned only means the call was queued, and the device's answer is lost.
      resetDel.BeginInvoke(terminalId, null, null);
      return true;
    }

    public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode)
    {
      // The task is built on the caller's thread, so CreateDate is the time of this call, not the
      // time the queued send runs.
      var task = new ConfigurationTasksSignature
      {
        ConfigurationTasksType = ConfigurationTasksType.SetWorkMode,
        CreateDate = DateTime.Now,
        UniqueID = terminalId
      };

      Transport.Transport.SetWorkModeEventsDelegate setWorkModeDelegate = SendCommandSetWorkMode;
      setWorkModeDelegate.BeginInvoke(task, workMode, null, null);
      return true;

    }

    public bool SetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
    {
      Transport.Transport.SetPasswordDelegate setPasswordDelegate = SendCommandSetPassword;
      setPasswordDelegate.BeginInvoke(terminalId, oldPasswordHash, newPassword, null, null);
      return true;
    }

    public bool SetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newID)
    {
      Transport.Transport.SetIdDelegate dataDelegate = SendCommandSetId;
      dataDelegate.BeginInvoke(terminalId, oldPasswordHash, newID, null, null);
      return true;
    }

    public bool GetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
    {
      Transport.Transport.GetEventsLogDelegate dataDelegate = SendCommandGetEventsLog;
      dataDelegate.BeginInvoke(terminalId, dateFrom, dateTo, null, null);
      return true;
    }

    public bool GetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
    {
      
      Transport.Transport.GetDebugDataDelegate dataDelegate = SendCommandGetDebugData;
      dataDelegate.BeginInvoke(terminalId, startAddress, endAddress, null, null);
      return true;
    }

    public void GetValidTerminals()
    {
      Transport.Transport.VoidDelegate validDelegate = SendCommandGetValidTerminals;
      // The object passed as the async state is never read, since no callback is given.
      validDelegate.BeginInvoke(null, this);
    }

    public bool AskWorkMode(byte netNumber)
    {
      // Runs synchronously without a catch, so server exceptions reach the caller instead of
      // OnError.
      return comPortServer.AskWorkMode(netNumber);
    }

    public bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
    {

      Transport.Transport.SendCommandLogDelegate sendCommandLogDelegate = SendCommandCommAnswer;
      sendCommandLogDelegate.BeginInvoke(terminalId, packType, data, null, null);
      return true;
    }

    /// <summary>
    /// Runs on the caller's thread and turns any exception into an OnError call and a false result,
    /// so it never throws.
    /// </summary>
    private bool SendConfiguration(ConfigurationTasksType type, UniqueTerminalId terminalId, byte[] data)
    {
      try
      {
        var task = new ConfigurationTasksSignature
        {
          CreateDate = DateTime.Now,
          UniqueID = terminalId,
          ConfigurationTasksType = type
        };

        return comPortServer.SendConfiguration(task, data);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    /// <summary>
    /// This and the other private SendCommand workers are the targets of the BeginInvoke calls
    /// above. Each catches every exception so nothing escapes the pool thread, and it reports the
    /// exception through OnError.
    /// </summary>
    private bool SendCommandReset(UniqueTerminalId terminalId)
    {
      try
      {
        
        return comPortServer.TerminalReset(terminalId);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    private bool SendCommandSetWorkMode(ConfigurationTasksSignature task, byte workModeType)
    {
      try
      {
        return comPortServer.SetWorkMode(task, workModeType);
      }
      catch (Exception ex)
      {
        
        InvokeError(ex);
        return false;
      }
    }

    private bool SendCommandSetPassword(UniqueTerminalId terminalId, byte[] oldPasswordHash, byte[] newPassword)
    {
      try
      {
        return comPortServer.SetPassword(terminalId, oldPasswordHash, newPassword);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    private bool SendCommandSetId(UniqueTerminalId terminalId, byte[] oldPasswordHash, uint newID)
    {
      try
      {
        return comPortServer.SetID(terminalId, oldPasswordHash, newID);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    private bool SendCommandGetEventsLog(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
    {
      try
      {
        return comPortServer.GetEventsLog(terminalId, dateFrom, dateTo);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    private bool SendCommandGetDebugData(UniqueTerminalId terminalId, uint startAddress, uint endAddress)
    {
      try
      {
        return comPortServer.GetDebugData(terminalId, startAddress, endAddress);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    private void SendCommandGetValidTerminals()
    {
      try
      {
        comPortServer.GetValidTerminals();
      }
      catch (Exception ex)
      {
        InvokeError(ex);
      }
    }

    private bool SendCommandCommAnswer(UniqueTerminalId terminalId, ushort packType, byte[] data)
    {
      try
      {
        return comPortServer.SendCommand(terminalId, packType, data);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    public bool AbortTask(ConfigurationTasksSignature configurationTask)
    {
      try
      {
        // Runs synchronously, unlike most commands, so the server's result reaches the caller.
        return comPortServer.AbortTask(configurationTask);
      }
      catch (Exception ex)
      {
        InvokeError(ex);
        return false;
      }
    }

    private void InvokeError(Exception task)
    {
      // The handler is copied to a local first, so it cannot become null between the check and the
      // call. With no subscriber the error is dropped.
      ErrorDelegate onErrors = OnError;
      if (onErrors != null) onErrors(task);
    }

    private void InvokeEventsQuene(Queue<DeviceEventInfo> events)
    {
      // Skipped once Dispose has cleared the informator, so a late event queue is discarded.
      if (TransportInformatorObj != null) TransportInformatorObj.GetDeviceEventInfoQueue(events);
    }
  }
}
