/*
 * Builds and parses a binary image of a terminal's node configuration. TerminalServerConfiguration
 * writes its nodes back to back. Each Node writes a length-prefixed serial string, six single
 * bytes, then three blobs with UInt16 length prefixes. ReadFromStream reverses this by reading
 * nodes until the stream ends. The static helpers put a UniqueTerminalId's bytes in front of
 * either one node or a work-mode byte to form event payloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scout.Common.Libraries.Data;
using Scout.Common.Protocols.Enums;
using Scout.MT600.Crc;
using Scout.MT600.Packs.Enums;

namespace Scout.MT600.ServerAdditionals
{
  public static class ConfigurationEventInfoDataSerialize
  {
    public static byte [] GetConfigurationData(string serialId, int protocolCode, Node node)
    {
      List<byte> listResult = new List<byte>();
      var terminalId = new UniqueTerminalId {ProtocolId = (ProtocolCode)protocolCode, SerialId = serialId};
      listResult.AddRange(terminalId.ToByteArray());
      // The node bytes follow the terminal id directly, with no separator or length between them.
      listResult.AddRange(node.ToByteArray());

      return listResult.ToArray();
    }

    public static byte[] GetWorkModeChangedData(UniqueTerminalId terminalId, WorkModes workMode)
    {
      List<byte> listResult = new List<byte>();
      listResult.AddRange(terminalId.ToByteArray());
      // The work mode is stored as one byte, so the payload is the terminal id bytes plus a single
      // trailing byte.
      listResult.Add((byte)workMode);

      return listResult.ToArray();
    }
  }

  public class TerminalServerConfiguration
  {
    public TerminalServerConfiguration()
    {
      Nodes = new List<Node>();
    }

    public List<Node> Nodes { get; set; }

    public Node GetNode(byte netnumber)
    {
      // Returns null when no node has this net number. If several nodes share it, the first in
      // list order wins.
      return Nodes.FirstOrDefault(n => n.NetNumber == netnumber);
    }

    public byte [] ToByteArray()
    {
      var ms = new MemoryStream();
      var bw = new BinaryWriter(ms);
      // No node count is written. The reader knows it is done only when it reaches the end of the
      // stream.
      foreach(var n in Nodes)
      {
        bw.Write(n.ToByteArray());
      }
      var result = ms.ToArray();

      bw.Close();
      ms.Close();

      return result;
    }

    public static TerminalServerConfiguration ReadFromStream(BinaryReader br)
    {
      var result = new TerminalServerConfiguration();

      // An empty stream gives a configuration with an empty node list.
      while(br.BaseStream.Position < br.BaseStream.Length)
      {
        result.Nodes.Add(Node.ReadNodeFromStream(br));
      }

      return result;
    }

    public static TerminalServerConfiguration ReadFromByteArray(byte[] data)
    {
      // Null input gives an empty configuration instead of an exception.
      if(null == data)
      {
        return new TerminalServerConfiguration();
      }

      using(MemoryStream ms = new MemoryStream(data))
      {
        using(BinaryReader br = new BinaryReader(ms))
        {
          return ReadFromStream(br);
        }
      }
    }
  }

  public class Node
  {
    public string SerialId { get; set; }

    public byte NetNumber { get; set; }

    public byte DeviceType { get; set; }

    public byte HardwareVersion { get; set; }

    public byte BootloaderVersion { get; set; }

    public byte FirmwareVersion { get; set; }

    public byte BuildNumber { get; set; }

    public bool IsHaveDeviceLog { get; set; }

    public byte[] Settings { get; set; }

    public byte[] WireSettings { get; set; }

    public byte[] CalibrationTable { get; set; }

    public byte[] ToByteArray()
    {
      var ms = new MemoryStream();
      var bw = new BinaryWriter(ms);

      // BinaryWriter writes the string with a length prefix. A null serial is written as an empty
      // string, so it reads back as "" and not as null.
      bw.Write(SerialId ?? "");
      bw.Write(NetNumber);
      bw.Write(DeviceType);
      bw.Write(HardwareVersion);
      bw.Write(BootloaderVersion);
      bw.Write(FirmwareVersion);
      bw.Write(BuildNumber);

      // A blob is kept only if it is longer than 4 bytes and the UInt16 at offset 2 equals the
      // Crc16 of every byte from offset 4 on. For example, a 10-byte array has bytes 4 to 9
      // checked against bytes 2 and 3. If the check fails, a zero length is written and the blob
      // is dropped.
      if (null == WireSettings)
        bw.Write((UInt16)0);
      else if (WireSettings.Length > 4 &&
        Crc16.Calculate(WireSettings.Skip(4).ToArray()) == BitConverter.ToUInt16(WireSettings, 2))
      {
        bw.Write((UInt16) WireSettings.Length);
        bw.Write(WireSettings, 0, WireSettings.Length);
      }
      else
      {
        bw.Write((UInt16) 0);
      }

      // Same check for Settings. The write order of wire settings, settings, then calibration
      // table must match ReadNodeFromStream.
      if (null == Settings)
        bw.Write((UInt16)0);
      else if (Settings.Length > 4 &&
        Crc16.Calculate(Settings.Skip(4).ToArray()) == BitConverter.ToUInt16(Settings, 2))
      {
        bw.Write((UInt16)Settings.Length);
        bw.Write(Settings, 0, Settings.Length);
      }
      else
      {
        bw.Write((UInt16)0);
      }

      if (null == CalibrationTable)
        bw.Write((UInt16)0);
      else if (CalibrationTable.Length > 4 &&
        Crc16.Calculate(CalibrationTable.Skip(4).ToArray()) == BitConverter.ToUInt16(CalibrationTable, 2))
      {
        bw.Write((UInt16)CalibrationTable.Length);
        bw.Write(CalibrationTable, 0, CalibrationTable.Length);
      }
      else
      {
        bw.Write((UInt16)0);
      }

      var result = ms.ToArray();

      bw.Close();
      ms.Close();

      return result;
    }

    public static Node ReadNodeFromStream(BinaryReader br)
    {
      // The initializer reads fields in the same order ToByteArray wrote them.
      var node = new Node
      {
        SerialId = br.ReadString(),
        NetNumber = br.ReadByte(),
        DeviceType = br.ReadByte(),
        HardwareVersion = br.ReadByte(),
        BootloaderVersion = br.ReadByte(),
        FirmwareVersion = br.ReadByte(),
        BuildNumber = br.ReadByte(),
      };

      var wireSettingsLength = br.ReadUInt16();
      // A zero length becomes an empty array and not null. The CRC is not checked again on read.
      node.WireSettings = wireSettingsLength == 0 ? new byte[0] : br.ReadBytes(wireSettingsLength);
      var settingsLength = br.ReadUInt16();
      node.Settings = settingsLength == 0 ? new byte[0] : br.ReadBytes(settingsLength);
      var calibrationTableLength = br.ReadUInt16();
      node.CalibrationTable = calibrationTableLength == 0 ? new byte[0] : br.ReadBytes(calibrationTableLength);

      return node;
    }

    public Node()
    {
      // IsHaveDeviceLog is never written by ToByteArray, so every node read from bytes has it set
      // to true.
      IsHaveDeviceLog = true;
    }
  }
}
