-- Crash sensor: the crash sensors give a reading.
function CrashSensorStep()
    return checksensors("CustomSensorBlockSensors", { "CrashSensor", "CrashSensorState", "CrashSensorData" })
end
