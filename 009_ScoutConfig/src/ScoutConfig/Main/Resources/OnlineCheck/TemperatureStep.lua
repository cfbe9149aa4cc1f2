-- Temperature: the temperature sensors give a reading.
function TemperatureStep()
    return checksensors("AnalogSensors", { "Temperature", "TemperatureExt" })
end
