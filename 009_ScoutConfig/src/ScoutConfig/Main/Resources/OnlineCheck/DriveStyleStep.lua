-- Driving style: the speed violation sensors give a reading.
function DriveStyleStep()
    return checksensors("CustomSensorBlockSensors", { "SpeedViolation", "AccelBrake" })
end
