using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ScoutConfig.SharedClasses {
    /// <summary>
    /// A set of methods, that imports in unmanaged code.
    /// </summary>
    public static class NativeMethods {

        /// <summary>
        /// Delete a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object.
        /// <para>After the object is deleted, the specified handle is no longer valid.</para> 
        /// </summary>
        #region Methods

        [DllImport("gdi32")]
        public static extern int DeleteObject(IntPtr hObject);

        #endregion Methods
    }
}
