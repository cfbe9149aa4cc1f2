-- Fuel level: the fuel level sensors give a reading.
function FuelLevelStep()
    return checksensors("CanSensors", { "FuelLevel", "LevelGauge" })
end
