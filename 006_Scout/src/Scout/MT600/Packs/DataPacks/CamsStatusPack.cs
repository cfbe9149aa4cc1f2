/*
 * Treats the inherited state byte as eight camera on/off flags. Camera 0 is the most significant
 * bit and camera 7 the least. Both methods touch only one bit, so StateBytePack reads and writes
 * the byte unchanged.
 */
using System;

namespace Scout.MT600.Packs.DataPacks {
    public class CamsStatusPack : StateBytePack {
        /// <summary>
        /// Gets true if camera is on, false if camera is off.
        /// </summary>
        public bool GetCamState(byte camNumber) {
            if (camNumber < 0 || camNumber > 7) {
                throw new ArgumentOutOfRangeException();
            }
            // Camera numbers count down from the top bit: camera 2 gives bitNum 5 and mask 0x20.
            int bitNum = 7 - camNumber;
            byte mask = (byte)(1 << bitNum);
            byte res = (byte)(this.State & mask);
            if (res == 0) {
               
                return false;
            }
            return true;
        }

        public void SetCamState(bool value, byte camNumber) {
            if (camNumber < 0 || camNumber > 7) {
                throw new ArgumentOutOfRangeException();
            }
            int bitNum = 7 - camNumber;
            if (value) {
                this.State = (byte)(this.State | (1 << bitNum));
            }
            else {
               this.State = (byte)(this.State & ~(1 << bitNum));
            }
        }
    }
}
