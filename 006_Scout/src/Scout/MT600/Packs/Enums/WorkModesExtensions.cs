/*
 * Turns a WorkModes value into display text taken from the project resources, with one resource
 * string per named mode.
 */
namespace Scout.MT600.Packs.Enums
{
    using System.Runtime.CompilerServices;

    public static class WorkModesExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLocalizationString(this WorkModes workMode)
        {
            switch (workMode)
            {
                case WorkModes.Off:
                        return Properties.Resources.WorkModes_OFF;

                case WorkModes.Cmd:
                        return Properties.Resources.WorkModes_CMD;

                case WorkModes.Wrk:
                        return Properties.Resources.WorkModes_WRK;

                case WorkModes.Slv:
                        return Properties.Resources.WorkModes_SLV;

                case WorkModes.Clb:
                        return Properties.Resources.WorkModes_CLB;

                case WorkModes.PClb:
                        return Properties.Resources.WorkModes_PCLB;

                // A value without a case, including an undefined number cast to WorkModes, falls
                // back to the enum's own ToString. That gives the member name or the bare number
                // instead of resource text.
                default:
                        return workMode.ToString();
            }
        }
    }
}
