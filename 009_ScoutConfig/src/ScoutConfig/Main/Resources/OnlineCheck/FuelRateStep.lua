-- Fuel rate: the fuel rate sensors give a reading.
function FuelRateStep()
    return checksensors("CanSensors", { "FuelRate", "FuelRateEx" })
end
