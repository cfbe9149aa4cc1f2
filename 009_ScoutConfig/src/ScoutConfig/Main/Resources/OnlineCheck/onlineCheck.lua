-- The online check of the current terminal. The view runs the step chunks before this one, so
-- their functions are defined here. Each step shows its status in the online-check view: not
-- run (0) when the terminal has nothing of its kind, pending (1), passed (2) or failed (3). The
-- last step saves the report.
local steps = {
    { Id = 1, Name = "Версия прошивки", Run = FirmWareStep },
    { Id = 2, Name = "Адрес сервера", Run = ServerPortStep },
    { Id = 3, Name = "Связь с сервером", Run = ServerConnectionStep },
    { Id = 4, Name = "Спутники", Run = SatellitesStep },
    { Id = 5, Name = "Зажигание", Run = IgnitionStep },
    { Id = 6, Name = "Дискретные входы", Run = DiscreteStep },
    { Id = 7, Name = "Тревожная кнопка", Run = AlarmStep },
    { Id = 8, Name = "Механизмы", Run = MechanismPositionStateStep },
    { Id = 9, Name = "Температура", Run = TemperatureStep },
    { Id = 10, Name = "Счётчики", Run = CountStep },
    { Id = 11, Name = "Акселерометр", Run = AccelStep },
    { Id = 12, Name = "Стиль вождения", Run = DriveStyleStep },
    { Id = 13, Name = "Датчик удара", Run = CrashSensorStep },
    { Id = 14, Name = "Пробег по навигации", Run = NavigationMileageStep },
    { Id = 15, Name = "Идентификация", Run = IdDataStep },
    { Id = 16, Name = "Тахограф", Run = TahoStep },
    { Id = 17, Name = "Уровень топлива", Run = FuelLevelStep },
    { Id = 18, Name = "Расход топлива", Run = FuelRateStep },
    { Id = 19, Name = "Общий расход топлива", Run = TotalFuelRateStep },
    { Id = 20, Name = "Общий пробег", Run = TotalRunStep },
    { Id = 21, Name = "Обороты двигателя", Run = EngineSpeedStep },
    { Id = 22, Name = "Ближний / дальний свет", Run = DimmerBeamStep },
    { Id = 23, Name = "Ремни безопасности", Run = SeatBeltStateStep },
    { Id = 24, Name = "Зуммер", Run = BeeperStep },
    { Id = 25, Name = "Отчёт", Run = FinallyStep }
}

setconfiguratorlock()
report = newreport()
setservicesteps(steps)
for _, step in ipairs(steps) do
    setservicestepstatus(step.Id, 1)
    local passed = step.Run()
    if passed == nil then
        setservicestepstatus(step.Id, 0)
    elseif passed then
        setservicestepstatus(step.Id, 2)
    else
        setservicestepstatus(step.Id, 3)
    end
end
setconfiguratorunlock()
