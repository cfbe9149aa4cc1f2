namespace Scout.MT600.Packs.Enums
{
    /// <summary>
    /// Типы посылок
    /// </summary>
    public enum PackType : ushort
    {
        /// <summary>
        /// Позитивное подтверждение. 
        /// </summary>
        Ack = 0x7FFF,
        /// <summary>
        /// Негативное подтверждение.
        /// </summary>
        NAck = 0x7FFE,
        /// <summary>
        /// Команда установить режим работы.
        /// </summary>
        SetWorkMode = 0x7FFD,
        /// <summary>
        /// Авторизовать текущее соединение.
        /// </summary>
        Auth = 0x7FFC,
        /// <summary>
        /// Посылка с данными о блоках устройства.
        /// </summary>
        Node = 0x7FFB,
        /// <summary>
        /// Посылка с данными о блоках устройства, с привязкой ко времени.
        /// </summary>
        NodeEx = 0x7FDC,
        /// <summary>
        /// Установка серийного номера устройства и даты производства. 
        /// </summary>
        SetID = 0x7FFA,
        /// <summary>
        /// Посылка с отладочной инфора мацией.
        /// </summary>
        DebugData = 0x7FF1,
        /// <summary>
        /// Команда запросить журнал устройства.
        /// </summary>
        EventsLog = 0x7FF2,
        /// <summary>
        /// Команда инициализации устройства новым паролем.
        /// </summary>
        ClearPassword = 0x7FF3,
        /// <summary>
        /// Команда установить пароль.
        /// </summary>
        SetPassword = 0x7FF6,
        /// <summary>
        /// Команда прочитать настройки.
        /// </summary>
        Settings = 0x7FF7,
        /// <summary>
        /// Команда записать настройки новые.
        /// </summary>
        WiresSettings = 0x7FF8,
        /// <summary>
        /// Команда обновить блок прошивки.
        /// </summary>
        FWBlock = 0x7FF9,
        /// <summary>
        /// Команда сбросить устройство.
        /// </summary>
        Reset = 0x7FF5,
        /// <summary>
        /// Команда обновить прошивку устройства.
        /// </summary>
        FwUpdate = 0x7FF4,
        /// <summary>
        /// Посылка, содержащая блок данных для прошивки по сети.
        /// </summary>
        BlockXML = 0x7FF0,
        /// <summary>
        /// Команда обертки.
        /// </summary>
        Wraping = 0x7FFE,
        /// <summary>
        /// Команда запросить журнал устройства, тип 2.
        /// </summary>
        EventsLog1 = 0x7FEF,
        /// <summary>
        /// Команда почистить журнал устройства.
        /// </summary>
        MemoryClear = 0x7FEE,
        /// <summary>
        /// Команда на загрузку/выгрузку калибровочной таблицы
        /// </summary>
        CalibrationTable = 0x7FED,
        /// <summary>
        /// Команда на переключение протоколов
        /// </summary>		
        NetProtocol = 0x7FEC,
        /// <summary>
        /// Команда на получению содержимого блока первых 64 К в виде xml
        /// </summary>		
        MemoryDump = 0x7FEB,
        /// <summary>
        /// Посылка с отладочной инфоромацией
        /// </summary>		
        DebugData1 = 0x7FEA,
        /// <summary>
        /// Посылка с отладочной информацией версия2
        /// </summary>
        DebugInfo = 0x7FE0,
        /// <summary>
        /// Управление устройством/базой обновления конфигурации
        /// </summary>
        ReconfigPrivaDor = 0x7FE9,
        /// <summary>
        /// Запуск тестирования на моем-стенде
        /// </summary>
        StartTest = 0x7FE8,
        /// <summary>
        /// Команда прочитать список id с crc-значением.
        /// </summary>
        ListIdentifiersCrc = 0x7FE7,
        /// <summary>
        /// Пакет передачи файла.
        /// </summary>
        FileTransfer = 0x7FE6,
        /// <summary>
        /// Пакет ошибки передачи файла.
        /// </summary>
        FileTransferError = 0x7EE6,
        /// <summary>
        /// Пакет калибровки показаний.
        /// </summary>
        CalibrateParameter = 0x7FE5,
        /// <summary>
        /// Запуск тестирования на стендах второго призыва.
        /// </summary>
        StartTestV2 = 0x7FE4,
        /// <summary>
        /// Пакет результатов тестирования на стендах второго призыва.
        /// </summary>
        TestResult = 0x7FE3,
        /// <summary>
        /// Устанавливает IMEI.
        /// </summary>
        SetImei = 0x7FE2,
        /// <summary>
        /// Пакет чтения идентификатора устройства на стенде.
        /// </summary>
        GetStendId = 0x7FE1,
        /// <summary>
        /// Команда для синхронизации времени.
        /// </summary>
        CurrentTime = 0x7FDE,
        /// <summary>
        /// Команда для включения/выключения пищалки.
        /// </summary>
        Beep = 0x7FDB,
        /// <summary>
        /// Команда для выполнения различных действий с WiFi
        /// </summary>
        WiFi = 0x7FDF,
        /// <summary>
        /// Команда создания снимка
        /// </summary>
        CreateSnapshot = 0x7FD0,
        /// <summary>
        /// Команда установки режима питания
        /// </summary>
        SetPowerMode = 0x7FCF,
        /// <summary>
        /// Минимум
        /// </summary>
        MLT = 0x00,
        /// <summary>
        /// Дистанция
        /// </summary>
        DST = 0x01,
        /// <summary>
        /// Частота
        /// </summary>
        FRQ = 0x02,
        /// <summary>
        /// Напряжение
        /// </summary>
        VLT = 0x03,
        /// <summary>
        /// Количество импульсов
        /// </summary>
        CNT = 0x04,
        /// <summary>
        /// Модуль струны
        /// </summary>
        PDF = 0x05,
        /// <summary>
        /// Расход топлива
        /// </summary>
        FLV = 0x06,
        /// <summary>
        /// Датчик вибрации [минимум-максимум]
        /// </summary>
        NVD = 0x07,
        /// <summary>
        /// Расход топлива по частоте
        /// </summary>
        FRT = 0x08,
        /// <summary>
        /// Встроеные счётчики
        /// </summary>
        ESP = 0x09,
        /// <summary>
        /// Температура
        /// </summary>
        TMP = 0x0A,
        /// <summary>
        /// Датчик вибрации
        /// </summary>
        MVS = 0x0B,
        /// <summary>
        /// Тахограф
        /// </summary>
        TRS = 0x0C,
        /// <summary>
        /// Устройство идентификации
        /// </summary>
        TST = 0x0D,
        /// <summary>
        /// Давление
        /// </summary>
        PRS = 0x0E,
        /// <summary>
        /// Будильник
        /// </summary>
        ALR = 0x0F,
        /// <summary>
        /// Engine meter[топливный счетчик]
        /// </summary>
        EMT = 0x10,
        /// <summary>
        /// Состояние двигателя
        /// </summary>
        EST = 0x11,
        /// <summary>
        /// Цифровой протокол
        /// </summary>
        PRT = 0x12,
        /// <summary>
        /// Датчик закрытия дверей [тайско-японский протокол]
        /// </summary>
        OCS = 0x13,
        /// <summary>
        /// Памистат
        /// </summary>
        MST = 0x14,
        /// <summary>
        /// Замок зажигания
        /// </summary>
        IGN = 0x15,
        /// <summary>
        /// Accel. meter [Малогабаритный 3-х осевой акселерометр + встроенный датчик температуры]
        /// </summary>
        ACL = 0x16,
        /// <summary>
        /// Отправка данных датчика давления в шины
        /// </summary>
        MPS = 0x17,
        /// <summary>
        /// Датчик выбора передачи
        /// </summary>
        MMV = 0x18,
        /// <summary>
        /// Command packets count down from 0x7FFF and record types count up from 0x00, all in the
        /// same ushort. Every member has an explicit value, so reordering source lines changes
        /// nothing. A new member needs its own explicit value, chosen so it does not collide with
        /// an existing one.
        /// </summary>
        Flr = 0x19,
        /// <summary>
        /// Модели 32-х битных двигателей и внешних датчиков
        /// </summary>
        Etm = 0x1A,
        /// <summary>
        /// Трехосевой акселерометр в WinDataIiBase
        /// </summary>
        Axw = 0x1B,
        /// <summary>
        /// Тахограф в WinDataIiBase
        /// </summary>
        Trw = 0x1C,
        /// <summary>
        /// Датчик закрытия дверей в WinDataIiBase
        /// </summary>
        Crw = 0x1D,
        /// <summary>
        /// 32-битный датчик уровня в WinDataIiBase
        /// </summary>
        Rtl = 0x1E,
        /// <summary>
        /// Мощность
        /// </summary>
        Pwr = 0x21,
        /// <summary>
        /// Вольтметр
        /// </summary>
        VltEx = 0x22,
        /// <summary>
        /// Расходомер/Тахометр
        /// </summary>
        FrqEx = 0x23,
        /// <summary>
        /// Счетчик
        /// </summary>
        CntEx = 0x24,
        /// <summary>
        /// Поточный расходомер топлива
        /// </summary>
        FRTEx = 0x26,
        /// <summary>
        /// Системные флаги
        /// </summary>
        SFlags = 0x27,
        /// <summary>
        /// The codes 0x1F, 0x20 and 0x25 have no member. From here, the record codes run unbroken
        /// from 0x27 up to ExternalAudioSwitch at 0x46.
        /// </summary>
        DsTfb = 0x28,
        /// <summary>
        /// This fills 0x29, between DsTfb at 0x28 and Dat at 0x2A.
        /// </summary>
        VlTfb = 0x29,
        /// <summary>
        /// Время, координаты и параметры движения
        /// </summary>
        Dat = 0x2A,
        /// <summary>
        /// Общие системные параметры
        /// </summary>
        Cur = 0x2B,
        /// <summary>
        /// Данные РК
        /// </summary>
        RData = 0x2C,
        /// <summary>
        /// Пришедшие эсэмэски
        /// </summary>
        Sms = 0x2D,
        /// <summary>
        /// счетчик сframe
        /// </summary>
        Vcd = 0x2E,
        /// <summary>
        /// Данные в HEX формате для встроенного анализатора
        /// </summary>
        Ndt = 0x2F,
        /// <summary>
        /// Ошибки встроенные, длиной в 100 байт
        /// </summary>
        Err = 0x30,
        /// <summary>
        /// Идентификаторы
        /// </summary>
        IdData = 0x31,
        /// <summary>
        /// Задача - события, и состояния, и GPS-данные.
        /// </summary>
        Status = 0x32,
        /// <summary>
        /// Текстовое сообщение для отображения на LCD-экране.
        /// </summary>
        TextMessage = 0x33,
        /// <summary>
        /// Акселерометр, активность торможения
        /// </summary>
        AccelBrake = 0x34,
        /// <summary>
        /// Датчик вибрации
        /// </summary>
        VibrationLevel = 0x35,
        /// <summary>
        /// Состояние питания, счетчик включений и температура
        /// </summary>
        PowerStatus = 0x36,
        /// <summary>
        /// Данные от плотномера
        /// </summary>
        Density = 0x37,
        /// <summary>
        /// Погрузка и выгрузка
        /// </summary>
        GapWeight = 0x38,
        /// <summary>
        /// TAHO-сервер и TAHO-Aдминистратор
        /// </summary>
        TahoStatus = 0x39,
        /// <summary>
        /// Событие расширения b0 Системные флаги
        /// </summary>
        EgtsCreateReason = 0x3A,
        /// <summary>
        /// Акселерометр, скорость и дельта скорости
        /// </summary>
        EgtsAccelData = 0x3B,
        /// <summary>
        /// Состояние поворотов фар
        /// </summary>
        DimmerState = 0x3C,
        /// <summary>
        /// Дальний/ближний свет
        /// </summary>
        BeamHeadlightsState = 0x3D,
        /// <summary>
        /// Состояние ремня безопасности
        /// </summary>
        SeatBeltState = 0x3E,
        /// <summary>
        /// CrashSensor, CrashSensorData and CrashSensorState are 0x3F, 0x40 and 0x44. Related names
        /// do not mean adjacent codes, so match by value rather than by position.
        /// </summary>
        CrashSensor = 0x3F,
        /// <summary>
        /// CrashSensorData sits one above CrashSensor. OpenAdditionalCase takes the next code,
        /// 0x41.
        /// </summary>
        CrashSensorData = 0x40,
        /// <summary>
        /// Состояние дополнительного блока
        /// </summary>
        OpenAdditionalCase = 0x41,
        /// <summary>
        /// IdFueler and AccelToSide fill 0x42 and 0x43, between OpenAdditionalCase and
        /// CrashSensorState.
        /// </summary>
        IdFueler = 0x42,
        AccelToSide = 0x43,
        /// <summary>
        /// The third crash code. EmergencyCallButton continues the run at 0x45.
        /// </summary>
        CrashSensorState = 0x44,
        /// <summary>
        /// Состояние кнопки экстренного вызова
        /// </summary>
        EmergencyCallButton = 0x45,
        /// <summary>
        /// Состояние громкой связи для экстренных вызовов
        /// </summary>
        ExternalAudioSwitch = 0x46,
        /// <summary>
        /// 0x47 has no member, so ExternalAudioSwitch at 0x46 is followed directly by 0x48.
        /// </summary>
        VLT_ACC = 0x48,
        /// <summary>
        /// LevelGage follows at 0x4A, and 0x4B is unassigned before AccidentGost at 0x4C.
        /// </summary>
        VLT_SUP = 0x49,
        /// <summary>
        /// Отчёт о состоянии топливного датчика уровня
        /// </summary>
        LevelGage = 0x4A,
        /// <summary>
        /// Посылка для отсылки сообщения о столкновении аналогичная посылке смартфона ГОСТ протокола
        /// </summary>
        AccidentGost = 0x4C,
        /// <summary>
        /// 0x4F is unassigned, between NavigationMileage at 0x4E and VehicleSpeed at 0x50.
        /// </summary>
        SmartCardState = 0x4D,
        /// <summary>
        /// Пробег показанный навигатором
        /// </summary>
        NavigationMileage = 0x4E,
        /// <summary>
        /// Текущая скорость транспортного средства
        /// </summary>
        VehicleSpeed = 0x50,
        /// <summary>
        /// Сигнал FCW от видеорегистратора
        /// </summary>
        FCW = 0x51,
        /// <summary>
        /// Сигнал PCW от видеорегистратора
        /// </summary>
        PCW = 0x52,
        /// <summary>
        /// Сигнал UFCW от видеорегистратора
        /// </summary>
        UFCW = 0x53,
        /// <summary>
        /// Сигнал LDW от видеорегистратора
        /// </summary>
        LDW = 0x54,
        /// <summary>
        /// Сигнал HMW от видеорегистратора
        /// </summary>
        HMW = 0x55,
        /// <summary>
        /// Состояние тормозов как бинарный флаг: 1-тормоз нажат, 0-тормоз отпущен
        /// </summary>
        Brakes = 0x56,
        /// <summary>
        /// Состояние левого сигнала как бинарный флаг: 1-включен, 0-выключен
        /// </summary>
        LeftSignal = 0x57,
        /// <summary>
        /// Состояние правого сигнала как бинарный флаг: 1-включен, 0-выключен
        /// </summary>
        RightSignal = 0x58,
        /// <summary>
        /// Состояние дождей как бинарный флаг: 1-включены, 0-выключены
        /// </summary>
        Wipers = 0x59,
        /// <summary>
        /// 0x5A to 0x5C have no member, so Wipers at 0x59 is followed by CheckEngine at 0x5D.
        /// </summary>
        CheckEngine = 0x5D,
        /// <summary>
        /// AccelZ, CellState and BeaconState take 0x5E to 0x60, between CheckEngine at 0x5D and
        /// VibrationLevelEx at 0x61.
        /// </summary>
        AccelZ = 0x5E,
        CellState = 0x5F,
        BeaconState = 0x60,
        /// <summary>
        /// VibrationLevelEx is a code of its own, separate from VibrationLevel at 0x35.
        /// </summary>
        VibrationLevelEx = 0x61,
        /// <summary>
        /// Сигнатура удара 3D-акселерометра
        /// </summary>
        Strike3D = 0x62,
        /// <summary>
        /// Данные измерений до препятствия для analogic-видеорегистратора
        /// </summary>
        HeadwayMeasurement = 0x63,
        /// <summary>
        /// Состояние электронной пломбы. Посылается 1 раз при смене состояния
        /// </summary>
        ElectronicSealState = 0x64,
        /// <summary>
        /// Угол открытия
        /// </summary>
        OpeningAngle = 0x65,
        /// <summary>
        /// Емкость батареи в процентах
        /// </summary>
        BattaryPercentage = 0x66,
        /// <summary>
        /// Данные датчика индукции
        /// </summary>
        InductionValue = 0x67,
        /// <summary>
        /// Состояние модуля регистратора в режиме dvr всегда на связи
        /// </summary>
        DvrModuleState = 0x68,
        /// <summary>
        /// Состояние камеры в режиме dvr всегда на связи
        /// </summary>
        CamState = 0x69,
        /// <summary>
        /// Диагностика сигналов воздействия на камеру в режиме dvr всегда на связи
        /// </summary>
        CamTamper = 0x6A,
        /// <summary>
        /// Команда о сбое системы
        /// </summary>
        IqFreezeError = 0x6B,
        /// <summary>
        /// Состояние микрокомпрессора или иного компонентаиз системы IQ-freeze
        /// </summary>
        IqFreezeState = 0x6C,
        /// <summary>
        /// Системные данные микроконтроллера системы IQ-freeze
        /// </summary>
        IqFreezeSysState = 0x7B,
        /// <summary>
        /// Состояние электрокомпрессора системы IQ-freeze
        /// </summary>
        IqFreezeCompressor = 0x7C,
        /// <summary>
        /// Отладочная информация для драйверской системы
        /// </summary>
        DssDebugData = 0x6D,
        /// <summary>
        /// Данные о прочих аналоговых датчиках c расширенной диагностикой
        /// </summary>
        CurrentExt = 0x6E,
        /// <summary>
        /// Ошибки, переданные с бортового ODB-2 интерфейса 
        /// </summary>
        OBD2Errors = 0x6F,
        /// <summary>
        /// Состояние спутникового отслеживания и стабилизации скорости
        /// </summary>
        PTO = 0x70,
        /// <summary>
        /// Информации о по VIN
        /// </summary>
        VIN = 0x71,
        /// <summary>
        /// Информация о дополнительных блоках
        /// </summary>
        IdAttachments = 0x72,
        /// <summary>
        /// Вылет стрелы
        /// </summary>
        CraneLoadRadius = 0x73,
        /// <summary>
        /// Угол поворота стрелы
        /// </summary>
        CraneBoomAngle = 0x74,
        /// <summary>
        /// Данные от определения положения транспортного средства
        /// </summary>
        GeofenceLocation = 0x75,
        /// <summary>
        /// GPS-точность
        /// </summary>
        XDop = 0x76,
        /// <summary>
        /// Данные для сервера DssServer
        /// </summary>
        SpeedViolation = 0x77,
        /// <summary>
        /// Данные для сервера DssServer (диагностика)
        /// </summary>
        SpeedViolationDebug = 0x78,
        /// <summary>
        /// Извлеченные данные температуры
        /// </summary>
        TemperatureExt = 0x79,
        /// <summary>
        /// This completes the unbroken run 0x5D to 0x7C. IqFreezeSysState (0x7B) and
        /// IqFreezeCompressor (0x7C) are listed earlier in the source, so source order is not
        /// numeric order. After this, 0x7D to 0x80 are free before Hit at 0x81.
        /// </summary>
        DoorState = 0x7A,
        /// <summary>
        /// Ошибка
        /// </summary>
        Hit = 0x81,

        // The names the serial transport gives the command packs it sends and answers.
        AccsessCode = Auth,
        /// <summary>
        /// Each alias below has the same value as the member it names, as Wraping already does with
        /// NAck at 0x7FFE. A switch cannot have case labels for both names, since C# rejects
        /// duplicate case values. Enum.ToString and Enum.GetName return one of the equal names, and
        /// which one is not specified.
        /// </summary>
        MainSettingsData = Settings,
        WireSettingsData = WiresSettings,
        /// <summary>
        /// SetId differs from SetID only in letter case. C# keeps both names, and both carry
        /// 0x7FFA.
        /// </summary>
        SetId = SetID,
        GetNetInfo = Node,
        /// <summary>
        /// SetWorkModel equals SetWorkMode, 0x7FFD, despite the different spelling.
        /// </summary>
        SetWorkModel = SetWorkMode,
        /// <summary>
        /// ResetPack is Reset, 0x7FF5.
        /// </summary>
        ResetPack = Reset,
        /// <summary>
        /// Reset2 is FwUpdate at 0x7FF4, not Reset.
        /// </summary>
        Reset2 = FwUpdate,
        FirmwareData = FWBlock,
        /// <summary>
        /// TransferFile is 0x7FE6. FileTransferError, 0x7EE6, differs from it in the high byte.
        /// </summary>
        TransferFile = FileTransfer,
        /// <summary>
        /// MultiPack is 0x00, the MLT record code, not a command code from the 0x7Fxx range.
        /// </summary>
        MultiPack = MLT,
        // A file request of the firmware, and a placeholder pack that is no answer to anything.
        GetFirmWareFile = 0x7FCE,
        /// <summary>
        /// GetFirmWareFile and StubPack continue the command codes downward from SetPowerMode at
        /// 0x7FCF. ScanWireless goes on from here at 0x7FCC.
        /// </summary>
        StubPack = 0x7FCD,

        // Command packs of the stand manager (wireless sensors, Bluetooth devices, camera files)
        // whose classes stand in Scout/MT600/Packs.
        /// <summary>
        /// Starts a scan for wireless sensors (and for Bluetooth devices). The number is chosen
        /// here because the tree gives none: the next free command code after StubPack.
        /// </summary>
        ScanWireless = 0x7FCC,
        /// <summary>
        /// Requests the list of wireless sensors found by the scan (GetWirelessPack). The number is
        /// chosen here because the tree gives none.
        /// </summary>
        GetWireless = 0x7FCB,
        /// <summary>
        /// Binds a wireless sensor to a port (BindWirelessPack). The number is chosen here because
        /// the tree gives none.
        /// </summary>
        BindWirelessSensor = 0x7FCA,
        /// <summary>
        /// Requests the list of Bluetooth devices found by the scan (ScanDataPack). The number is
        /// chosen here because the tree gives none.
        /// </summary>
        GetBluetoothScan = 0x7FC9,
        /// <summary>
        /// Binds a Bluetooth device to a port and sensor (BindBluetoothDevicePack). The number is
        /// chosen here because the tree gives none.
        /// </summary>
        BindBluetoothDevice = 0x7FC8,
        /// <summary>
        /// Requests the list of camera files (FileListRequestPack). The number is chosen here
        /// because the tree gives none.
        /// </summary>
        FileListRequestPack = 0x7FC7,
        /// <summary>
        /// Requests a camera file by its name; the file comes back in parts (FileByNamePack). The
        /// number is chosen here because the tree gives none.
        /// </summary>
        FileByNameRequestPack = 0x7FC6,
        /// <summary>
        /// Asks for a screenshot of a camera at a given time (SсreenshotPack). The number is chosen
        /// here because the tree gives none.
        /// </summary>
        CreateScreenshot = 0x7FC5,
        /// <summary>
        /// The list of camera files (FileInfoPack) a terminal sends for a file list request and
        /// when it has taken a snapshot. The number is chosen here because the tree gives none.
        /// </summary>
        FileInfo = 0x7FC4
    }
}
