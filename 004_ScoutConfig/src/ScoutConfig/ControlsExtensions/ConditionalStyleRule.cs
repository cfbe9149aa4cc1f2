/*
 * Plain data holder that pairs an arbitrary Value with a WPF Style; it has no matching logic, so
 * whatever reads these rules decides how Value is compared and when Style is applied.
 */
using System.Windows;
using System.Runtime.CompilerServices;

namespace ScoutConfig.ControlsExtensions
{
    public class ConditionalStyleRule
    {
        private object value;
        private Style style;

        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return  this.value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.value = value;
            }
        }

        public Style Style
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => style;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => style = value;
        }
    }
}
