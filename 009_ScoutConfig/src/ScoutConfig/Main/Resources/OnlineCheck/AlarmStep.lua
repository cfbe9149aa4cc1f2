-- Alarm button: the alarm and emergency call buttons give a reading.
function AlarmStep()
    return checksensors("DiscreteSensors", { "Alarm", "EmergencyCallButton" })
end
