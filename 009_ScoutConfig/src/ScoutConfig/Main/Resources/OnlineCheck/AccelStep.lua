-- Accelerometer: the acceleration sensors give a reading.
function AccelStep()
    return checksensors("CustomSensorBlockSensors", { "Acceleration", "AccelToSide", "AccelZ" })
end
