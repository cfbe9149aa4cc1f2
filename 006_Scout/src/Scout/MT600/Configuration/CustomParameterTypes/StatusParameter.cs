/*
 * Holds the settings of one digital port state (whether it is used, an image code and a display
 * name) and reads or writes them in a compact binary form. It also derives from Type so that it
 * can stand as a parameter type descriptor: the descriptive members return fixed names, the GUID
 * comes from a static field and the member lookups return null. Every property setter raises
 * PropertyChanged, including during ReadFromStream, so bound views see values loaded from a
 * stream. Clone and GetFromStream both build a fresh instance, which always starts with the
 * default image code list.
 */
using System;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using Scout.MT600.Common;

namespace Scout.MT600.Configuration.CustomParameterTypes
{
    /// <summary>
    /// Class for digital port statuses values
    /// </summary>
    public class StatusParameter : Type, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// List of images codes which are allowed for use
        /// </summary>
        private List<byte> allowableImages;

        /// <summary>
        /// Marker of using
        /// </summary>
        private bool isUsed;

        /// <summary>
        /// Image code of the state
        /// </summary>
        private byte imageCode;

        /// <summary>
        /// State name
        /// </summary>
        private string statusName;

        #region PropertyChanged event

        /// <summary>
        /// Raised by every property setter, even when the new value equals the old one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var e = PropertyChanged;
            if (e != null)
            {
                e(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region .Ctor

        /// <summary>
        /// .Ctor
        /// </summary>
        public StatusParameter()
            : base()
        {
            // Each instance gets its own default list, so changing one parameter's allowed images
            // does not affect another's.
            AllowableImages = MakeDefByteConfigurationList();
        }

        /// <summary>
        /// Static constructor
        /// </summary>
        static StatusParameter()
        {
            // Assigned once for the type, so every instance reports the same GUID.
            GUIDNamespace = new Guid();
        }

        #endregion

        #region Private

        private static List<byte> MakeDefByteConfigurationList()
        {
            var defStrConfigList = new List<byte>();
            // Fills codes 0 through 22, giving 23 entries.
            for (byte i = 0; i < 23; i++)
            {
                defStrConfigList.Add(i);
            }
            return defStrConfigList;
        }

        #endregion

        #region Public
        
        /// <summary>
        /// Replacing the list raises PropertyChanged, but adding to or removing from the existing
        /// list does not.
        /// </summary>
        public List<byte> AllowableImages
        {
            get { return this.allowableImages; }
            set
            {
                this.allowableImages = value;
                NotifyPropertyChanged(GlobalConstants.ParameterPropertyNames.AllowableImages);
            }
        }

        /// <summary>
        /// ReadFromStream and WriteToStream use this flag to decide whether an image code and a
        /// name follow it in the stream.
        /// </summary>
        public bool IsUsed
        {
            get { return this.isUsed; }
            set
            {
                this.isUsed = value;
                NotifyPropertyChanged(GlobalConstants.ParameterPropertyNames.IsUsed);
            }
        }

        /// <summary>
        /// Not checked against AllowableImages here, so any byte is accepted.
        /// </summary>
        public byte ImageCode
        {
            get { return this.imageCode; }
            set
            {
                this.imageCode = value;
                NotifyPropertyChanged(GlobalConstants.ParameterPropertyNames.ImageCode);
            }
        }

        /// <summary>
        /// WriteToStream converts this to code page 1251, so the name's length is written in bytes
        /// of that encoding.
        /// </summary>
        public string StatusName
        {
            get { return this.statusName; }
            set
            {
                this.statusName = value;
                NotifyPropertyChanged(GlobalConstants.ParameterPropertyNames.StatusName);
            }
        }

        #endregion

        #region Reflection

        public override object[] GetCustomAttributes(bool inherit)
        {
            throw new NotImplementedException();
        }

        public override bool IsDefined(Type attributeType, bool inherit)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Name, FullName, Namespace and BaseType return fixed values, so this instance describes
        /// itself as a type with object as its base.
        /// </summary>
        public override string Name
        {
            get { return GlobalConstants.CustomParameterTypesNames.StatusType; }
        }

        public override ConstructorInfo[] GetConstructors(BindingFlags bindingAttr)
        {
            throw new NotImplementedException();
        }
        
        public override Type[] GetInterfaces()
        {
            throw new NotImplementedException();
        }

        public override EventInfo GetEvent(string name, BindingFlags bindingAttr)
        {
            throw new NotImplementedException();
        }

        public override EventInfo[] GetEvents(BindingFlags bindingAttr)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lookups for nested types, properties, methods, fields and members return null, not empty
        /// arrays, so callers must check for null.
        /// </summary>
        public override Type[] GetNestedTypes(BindingFlags bindingAttr)
        {
            return null;
        }

        public override Type GetNestedType(string name, BindingFlags bindingAttr)
        {
            return null;
        }

        /// <summary>
        /// Returns the instance itself, so it serves as its own underlying type.
        /// </summary>
        public override Type UnderlyingSystemType
        {
            get { return this; }
        }
        
        protected override bool HasElementTypeImpl()
        {
            return false;
        }

        protected override PropertyInfo GetPropertyImpl(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
        {
            return null;
        }

        public override PropertyInfo[] GetProperties(BindingFlags bindingAttr)
        {
            return null;
        }

        protected override MethodInfo GetMethodImpl(string name, BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers)
        {
            return null;
        }

        public override MethodInfo[] GetMethods(BindingFlags bindingAttr)
        {
            return null;
        }

        public override FieldInfo GetField(string name, BindingFlags bindingAttr)
        {
            return null;
        }

        public override FieldInfo[] GetFields(BindingFlags bindingAttr)
        {
            return null;
        }

        public override MemberInfo[] GetMembers(BindingFlags bindingAttr)
        {
            return null;
        }

        static readonly Guid GUIDNamespace;
        /// <summary>
        /// Shared by all instances through the static field set in the static constructor.
        /// </summary>
        public override Guid GUID
        {
            get { return GUIDNamespace; }
        }

        public override Type GetElementType()
        {
            throw new NotImplementedException();
        }

        protected override TypeAttributes GetAttributeFlagsImpl()
        {
            throw new NotImplementedException();
        }

        protected override bool IsArrayImpl()
        {
            throw new NotImplementedException();
        }
        
        protected override bool IsByRefImpl()
        {
            throw new NotImplementedException();
        }
        
        protected override bool IsPointerImpl()
        {
            throw new NotImplementedException();
        }
        
        protected override bool IsPrimitiveImpl()
        {
            throw new NotImplementedException();
        }
        
        protected override bool IsCOMObjectImpl()
        {
            throw new NotImplementedException();
        }
        
        public override object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] namedParameters)
        {
            throw new NotImplementedException();
        }
        
        public override RuntimeTypeHandle TypeHandle
        {
            get { throw new NotImplementedException(); }
        }
        
        protected override ConstructorInfo GetConstructorImpl(BindingFlags bindingAttr, Binder binder, CallingConventions callConvention, Type[] types, ParameterModifier[] modifiers)
        {
            throw new NotImplementedException();
        }
        
        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            throw new NotImplementedException();
        }
        
        public override Module Module
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Reports the assembly that contains this code, not one tied to the instance.
        /// </summary>
        public override Assembly Assembly
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly(); }
        }

        public override string FullName
        {
            get { return "Scout.MT600.Configuration.CustomParameterTypes.StatusParameter"; }
        }

        public override string Namespace
        {
            get { return GlobalConstants.CommonProperties.MT600Namespace; }
        }

        public override string AssemblyQualifiedName
        {
            get { throw new NotImplementedException(); }
        }
        
        public override Type BaseType
        {
            get { return typeof(object); }
        }
        
        public override Type GetInterface(string name, bool ignoreCase)
        {
            throw new NotImplementedException();
        }
        
        #endregion

        #region Serialization

        /// <summary>
        /// Reads the layout that WriteToStream writes: a boolean flag and, only when it is true, an
        /// image code byte, a length byte and that many name bytes.
        /// </summary>
        public void ReadFromStream(BinaryReader br)
        {
            IsUsed = br.ReadBoolean();
            // When the flag is false, nothing else is read, so the stream stays aligned with what
            // WriteToStream wrote for an unused state.
            if (IsUsed)
            {
                ImageCode = br.ReadByte();
                var nameLength = br.ReadByte();
                // Example: bytes 01 05 02 61 62 give IsUsed true, ImageCode 5 and a two-byte name
                // decoded with code page 1251; a length of 0 reads no further bytes and gives an
                // empty name.
                StatusName = nameLength == 0 ? string.Empty :
                    Encoding.GetEncoding(1251).GetString(br.ReadBytes(nameLength));
            }
            else
            {
                // An unused state has no stored values, so both are reset to keep old data from an
                // earlier read.
                ImageCode = 0;
                StatusName = string.Empty;
            }
        }

        /// <summary>
        /// For an unused state only the false flag is written, one byte in total.
        /// </summary>
        public void WriteToStream(BinaryWriter bw)
        {
            bw.Write(IsUsed);
            if (IsUsed)
            {
                bw.Write(ImageCode);
                // A null or empty name is written as a single zero length byte, which
                // ReadFromStream turns back into an empty name.
                if (string.IsNullOrEmpty(StatusName))
                {
                    bw.Write((byte)0);
                    return;
                }
                var currentnameBytes = Encoding.GetEncoding(1251).GetBytes(StatusName);
                
                // The length is the encoded byte count, limited to one byte, followed by the bytes
                // themselves.
                bw.Write((byte)currentnameBytes.Length);
                bw.Write(currentnameBytes);
            }
        }

        /// <summary>
        /// Creates a new instance with the default AllowableImages and then fills it from the
        /// stream.
        /// </summary>
        public static StatusParameter GetFromStream(BinaryReader br)
        {
            var param = new StatusParameter();
            param.ReadFromStream(br);
            return param;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies ImageCode, IsUsed and StatusName; the copy gets a new default AllowableImages
        /// list, not this instance's list.
        /// </summary>
        public object Clone()
        {
            var resultParameter = new StatusParameter()
                                      {
                                          ImageCode = ImageCode,
                                          IsUsed = IsUsed,
                                          StatusName = StatusName
                                      };
            return resultParameter;
        }

        #endregion
    }
}
