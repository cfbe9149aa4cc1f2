-- Engine speed: the engine speed sensors give a reading.
function EngineSpeedStep()
    return checksensors("CanSensors", { "EngineSpeed" })
end
