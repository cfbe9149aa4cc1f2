using System.Collections.Generic;
using System.IO;

namespace Scout.MT600.Configuration.CustomParameterTypes.CanBaseVersions
{
	/// <summary>
	/// Интерфейс, описывающий способ разбора и реализации ВСЕХ настроек устройства мониторинга для CAN-шины,
	/// независимо от версии прошивки модуля.
	/// Стоит учитывать, что для разных версий прошивки могут существовать:
	/// * разная модель данных(набор свойств)
	/// * разный набор данных, которые отдает модуль
	/// </summary>
	internal interface ICanBaseImplementation
	{
		/// <summary>
		/// Firmware version of the CAN module that this implementation handles.
		/// </summary>
		byte Version { get; }

		/// <summary>
		/// Models the user may choose from for this firmware version.
		/// </summary>
		List<ICanBaseModel> AllowableModelDatas { get; set; }
		ICanBaseModel SelectedModel { get; set; }
		/// <summary>
		/// String form of SelectedModel; ParseModelFromString goes the other way.
		/// </summary>
		string SelectedModelValue { get; }
		ICanBaseModel ParseModelFromString(string stringValue);
		/// <summary>
		/// Reading and writing must use the same field layout for a given Version.
		/// </summary>
		void ReadFromStream(BinaryReader br);

		void WriteToStream(BinaryWriter bw);

		void SetSelectedSensors(List<Sensor> selectedSensors);
		void SetSelectedChanel(int channelNumber);
		void SetDeviceInfo(string deviceInfo);
	}
}
