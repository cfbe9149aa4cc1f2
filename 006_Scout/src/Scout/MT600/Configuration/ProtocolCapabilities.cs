using System.Collections.Generic;
using System.Linq;
using Scout.Common.Enums;

namespace Scout.MT600.Configuration
{
    /// <summary>
    /// Описание характеристик протокола порта
    /// </summary>
    public partial class ProtocolCapabilities
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="protocolType">тип протокола</param>
        /// <param name="supportedSensors">типы датчиков, которые можно прикрепить к протоколу</param>
        public ProtocolCapabilities(Protocols protocolType, List<SensorCapability> supportedSensors)
        {
            // Parameters starts empty and is filled by the caller or by the clone methods after
            // construction.
            Parameters = new List<PortParameterType>();
            ProtocolType = protocolType;
            // The caption is fixed at construction; changing ProtocolType later does not refresh
            // it.
            ProtocolTypeCaption = protocolType.ToCaption();
            SupportedSensors = supportedSensors;
        }

        /// <summary>
        /// Выходной тип результатов от порта по-умолчанию
        /// </summary>
        public DataTypesWithCaption DefaultDataType
        {
            get
            {
                // With no sensors the port falls back to the None data type instead of throwing on
                // First().
                if (SupportedSensors == null || SupportedSensors.Count == 0)
                    return new DataTypesWithCaption(DataType.None);
                // The first sensor in the list decides the default, so the order of
                // SupportedSensors matters.
                return SupportedSensors.First().DataType;
            }
        }

        /// <summary>
        /// Тип протокола
        /// </summary>
        public Protocols ProtocolType { get; set; }

        /// <summary>
        /// Типы датчиков, возможные привязать к протоколу
        /// </summary>
        public List<SensorCapability> SupportedSensors { get; set; }

        /// <summary>
        /// Заголовок (наименование) протокола
        /// </summary>
        public string ProtocolTypeCaption { get; set; }

        /// <summary>
        /// максимальное число датчиков, которые можно привязать к этому протоколу
        /// </summary>
        public byte MaxSensorCount { get; set; }

        /// <summary>
        /// минимальное число датчиков, которое можно привязать к этому протоколу
        /// </summary>
        public byte MinSensorCount { get; set; }

        /// <summary>
        /// параметры порта
        /// </summary>
        public List<PortParameterType> Parameters { get; set; }

        /// <summary>
        /// Клонирование характеристик
        /// </summary>
        /// <returns>Клонированные характеристики</returns>
        public ProtocolCapabilities Clone()
        {
            // Throws if SupportedSensors is null, even though DefaultDataType tolerates null.
            List<SensorCapability> newSensors = SupportedSensors.Select(i=>i.Clone()).ToList();
            // ProtocolTypeCaption is recomputed from ProtocolType by the constructor instead of
            // being copied.
            var newOne = new ProtocolCapabilities(ProtocolType, newSensors) { MaxSensorCount = MaxSensorCount, MinSensorCount = MinSensorCount };
            newOne.Parameters.AddRange(Parameters.Select(i => i.Clone()));
            return newOne;
        }

        /// <summary>
        /// Клонирование и изменение версии бэйза, начиная с которой появилась опция
        /// </summary>
        /// <param name="canBaseVersion">Версия бэйза, в которой появился параметр</param>
        /// <returns>Клонированные характеристики</returns>
        public ProtocolCapabilities CloneAndUpdateCanbaseVersion(byte canBaseVersion)
        {
            // Sensors and parameters both get the new base version, so the whole protocol becomes
            // visible for that version.
            List<SensorCapability> newSensors = SupportedSensors.Select(sensorCapability => sensorCapability.CloneAndUpdateCanbaseVersion(canBaseVersion)).ToList();
            var newOne = new ProtocolCapabilities(ProtocolType, newSensors) { MaxSensorCount = MaxSensorCount, MinSensorCount = MinSensorCount };
            newOne.Parameters.AddRange(Parameters.Select(parameter => parameter.CloneAndUpdateCanbaseVersion(canBaseVersion)));
            return newOne;
        }

        /// <summary>
        /// Неподдерживаемый протокол
        /// </summary>
        public static ProtocolCapabilities OffProtocolCapabilities =
            new ProtocolCapabilities(Protocols.OFF, new SensorCapability(new DataTypesWithCaption(DataType.None), "", false, false));
    }
}
