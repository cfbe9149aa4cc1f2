/*
 * Wraps a PetrolXDevice as an editable settings model that holds the top-level calibration values
 * and builds three child settings models. Values come from the device by reflection: each
 * property's PetrolXParameterValidator attribute names a wire type and a parameter, and
 * GetParameterValue(Type, string) resolves that pair to the device's stored value.
 * SetParameterValue forwards writes to the device. Because GetPetrolXModel returns this instance,
 * the same fill and validation helpers serve both this class and its children.
 */
using ScoutConfig.Transport.Transport;
using System;

namespace ScoutConfig.PetrolX.Model
{
    public class PetrolXModel : IHasPetrolXModel
    {
        /// <summary>
        /// Device whose parameter store backs every read and write of this model.
        /// </summary>
        private readonly PetrolXDevice _device;
        private float _filtrationValue;
        private long _fullValue;
        private int _fullTemperatureValue;
        private long _emptyValue;

        public PetrolXModel(PetrolXDevice device)
        {
            _device = device;
            DeviceId = device.DeviceId;
            // The version parts are, in order, hardware, bootloader, firmware and build number.
            // The Version constructor throws if any part is negative.
            DeviceVersion = new Version(device.HardwareVersion, device.BootloaderVersion, device.FirmwareVersion, device.BuildNumber);
            // Each child is created and then filled immediately. Filling runs every property
            // setter, so child validation already happens inside this constructor.
            FrqSettings = new FrqSettingsModel(this);
            FrqSettings.FillPropertyValues();
            OmnicommSettings = new OmnicommSettingsModel(this);
            OmnicommSettings.FillPropertyValues();
            PrivaDorSettings = new PrivaDorSettingsModel(this);
            PrivaDorSettings.FillPropertyValues();
            // The top-level properties are filled last, through ValidationModel's static helper,
            // because this class does not derive from ValidationModel.
            ValidationModel.FillModelPropertyValues(this);
        }

        /// <summary>
        /// Идентификатор прибора
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Версия прошивки
        /// </summary>
        public Version DeviceVersion { get; set; }

        /// <summary>
        /// Пустое значение
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXSettingsWire, "EmptyValue")]
        public long EmptyValue
        {
            get { return _emptyValue; }
            set
            {
                // Static form of Validate, needed because there is no ValidationModel base. The
                // model instance is passed explicitly.
                ValidationModel.Validate(this, "EmptyValue", value);
                _emptyValue = value;
            }
        }

        /// <summary>
        /// Полное значение
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXSettingsWire, "FullValue")]
        public long FullValue
        {
            get { return _fullValue; }
            set
            {
                ValidationModel.Validate(this, "FullValue", value);
                _fullValue = value;
            }
        }

        /// <summary>
        /// Температура после калибровки
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXSettingsWire, "FullTemp")]
        public int FullTemperatureValue
        {
            get { return _fullTemperatureValue; }
            set
            {
                // The property name FullTemperatureValue is passed here, not the attribute's
                // FullTemp.
                ValidationModel.Validate(this, "FullTemperatureValue", value);
                _fullTemperatureValue = value;
            }
        }

        /// <summary>
        /// Коэффициент фильтрации
        /// </summary>
        [PetrolXParameterValidator(PetrolXWireType.PetrolXSettingsWire, "N")]
        public float FiltrationValue
        {
            get { return _filtrationValue; }
            set
            {
                // The property name FiltrationValue is passed here, not the attribute's N.
                ValidationModel.Validate(this, "FiltrationValue", value);
                _filtrationValue = value;
            }
        }

        /// <summary>
        /// Настройки внешнего датчика
        /// </summary>
        public FrqSettingsModel FrqSettings { get; set; }

        /// <summary>
        /// Настройки вывода данных
        /// </summary>
        public PrivaDorSettingsModel PrivaDorSettings { get; set; }

        /// <summary>
        /// Настройки ЛЛС
        /// </summary>
        public OmnicommSettingsModel OmnicommSettings { get; set; }

        public PetrolXDevice GetDevice()
        {
            return _device;
        }

        public void SetParameterValue(PetrolXWireType wireType, string parameterName, object value)
        {
            _device.SetParameterValue(wireType, parameterName, value);
        }

        /// <summary>
        /// Private overload keyed by wire type. The public overload below maps a property onto this
        /// pair.
        /// </summary>
        private object GetParameterValue(PetrolXWireType wireType, string parameterName)
        {
            return _device.GetParameterValue(wireType, parameterName);
        }

        /// <summary>
        /// Looks up the public property by name, takes its PetrolXParameterValidator attribute and
        /// reads that wire type and parameter from the device. For example, FrqSettingsModel with
        /// "EmptyValue" reads PetrolXFrequencySettingsWire/"EmptyFrequency". It returns null when
        /// the type, the property or the attribute is absent, and FillPropertyValues treats null as
        /// "leave unchanged".
        /// </summary>
        public object GetParameterValue(Type type, string propertyName)
        {
            if (type == null) return null;
            var propertyInfo = type.GetProperty(propertyName);
            if (propertyInfo == null) return null;
            var attrivute = propertyInfo.GetCustomAttributes(typeof (PetrolXParameterValidator), false);
            if (attrivute == null) return null;
            // Only the first PetrolXParameterValidator attribute is used. If none matches, the
            // cast yields null and the method returns null.
            var petrolXValidator = System.Linq.Enumerable.FirstOrDefault<object>(attrivute, x => x is PetrolXParameterValidator) as PetrolXParameterValidator;
            if (petrolXValidator != null)

                return GetParameterValue(petrolXValidator.WireType, petrolXValidator.ParameterName);
            return null;
        }

        #region Implementation of IHasPetrolXModel

        public PetrolXModel GetPetrolXModel()
        {
            return this;
        }

        #endregion
        
    }
}
