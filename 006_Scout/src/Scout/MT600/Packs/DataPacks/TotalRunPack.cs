/*
 * Views the inherited unsigned State as a scaled run value: reading multiplies by DataType.Factor,
 * and writing divides and truncates the fraction.
 */
namespace Scout.MT600.Packs.DataPacks
{

    public class TotalRunPack : StateUIntPack
    {
        public double TotalRun
        {
            get
            {
                return State * DataType.Factor;
            }

            set
            {
                State = (uint)(value / DataType.Factor);
            }
        }
    }
}
