/*
 * Answers terminal commands for an emulated connection without reaching any terminal. LogOut
 * clears the connection flag, and every command returns true. Commands with an out parameter build
 * task signatures holding the terminal id, the task type and the current local time. Signature
 * builds one for a single terminal and Signatures builds them for a list. Commands without a
 * signature, such as SendCommand or AbortTask, ignore their arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Scout.Common.Libraries.Data;
using ScoutConfig.Transport.ConfigurationService;

namespace ScoutConfig.Transport.Transport
{
    public partial class EmulatorConnect
    {
        /// <summary>
        /// Ends the replayed session.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LogOut()
        {
            // Returns true even when no session was open.
            IsConnected = false;
            return true;
        }

        // A replayed track has no terminal to command: like the commands of the other half, these
        // are accepted, report success and send nothing; the task signatures name the command.

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendUpdate(UniqueTerminalId[] terminalId, byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
        {
            // Gives one signature per distinct terminal and never reads the firmware bytes.
            taskSignatures = Signatures(terminalId, ConfigurationTasksType.UpdateFirmWare);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendWireConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            // Wire-config, main-config and work-mode requests each get one signature of their own
            // task type, and their data or work-mode byte is not read.
            taskSignature = Signature(terminalId, ConfigurationTasksType.UpdateWireConfig);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendMainConfig(UniqueTerminalId terminalId, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            taskSignature = Signature(terminalId, ConfigurationTasksType.UpdateMainConfig);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetWorkMode(UniqueTerminalId terminalId, byte workMode, out ConfigurationTasksSignature tasksSignature)
        {
            tasksSignature = Signature(terminalId, ConfigurationTasksType.SetWorkMode);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDebugMessages(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetDebugInfo(UniqueTerminalId terminalId, DateTime dateFrom, DateTime dateTo)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendCommand(UniqueTerminalId terminalId, ushort packType, byte[] data)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendOneWireConfig(UniqueTerminalId terminalId, ushort packType, byte[] data, out ConfigurationTasksSignature taskSignature)
        {
            // The signature carries SendCommand as its task type.
            taskSignature = Signature(terminalId, ConfigurationTasksType.SendCommand);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AbortTask(ConfigurationTasksSignature configurationTask)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SendCalibrationTable(UniqueTerminalId terminalId, byte[] data)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TransferFile(UniqueTerminalId[] terminalId, byte[] data)
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TransferFile(UniqueTerminalId[] terminalId, byte[] data, out Dictionary<UniqueTerminalId, ConfigurationTasksSignature> taskSignatures)
        {
            taskSignatures = Signatures(terminalId, ConfigurationTasksType.TransferFile);
            return true;
        }

        private static ConfigurationTasksSignature Signature(UniqueTerminalId terminalId, ConfigurationTasksType type)
        {
            // CreateDate is local time, not UTC. Each call reads the clock, so signatures built in
            // one batch can differ slightly.
            return new ConfigurationTasksSignature { UniqueID = terminalId, ConfigurationTasksType = type, CreateDate = DateTime.Now };
        }

        private static Dictionary<UniqueTerminalId, ConfigurationTasksSignature> Signatures(UniqueTerminalId[] terminalIds, ConfigurationTasksType type)
        {
            // A new dictionary is built on every call and belongs to the caller.
            var result = new Dictionary<UniqueTerminalId, ConfigurationTasksSignature>();
            // terminalIds must not be null. An empty array gives an empty dictionary.
            foreach (var terminalId in terminalIds)
            {
                // The indexer overwrites rather than throws on a repeated id, so duplicates
                // collapse to the last signature. Per UniqueTerminalId.Equals, ids whose serial is
                // null or empty count as the same key.
                result[terminalId] = Signature(terminalId, type);
            }
            return result;
        }
    }
}
