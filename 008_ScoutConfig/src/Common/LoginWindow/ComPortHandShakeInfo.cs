/*
 * Pairs each ComPortHandShake value with a caption listing the device models that use it.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScoutConfig.Common.LoginWindow
{
    public class ComPortHandShakeInfo
    {
        public ComPortHandShakeInfo(ComPortHandShake id, string caption)
        {
            Name = caption;
            Id = id;
        }
        public string Name { get; private set; }
        public ComPortHandShake Id { get; private set; }

        public static List<ComPortHandShakeInfo> GetAvaliableHandShakes()
        {
            // Builds a new two-entry list on each call, RS-485 then USB, so a caller can change
            // its copy without affecting later callers.
            return new List<ComPortHandShakeInfo>()
            {
                new ComPortHandShakeInfo(ComPortHandShake.Rs_485, "МТ-85х, МТ-86х, МТ-700, МТ-600"),
                new ComPortHandShakeInfo(ComPortHandShake.USB, "МТ-800, МТ-810, MT-700 PRO")
            }.ToList();
        }
    }
}
