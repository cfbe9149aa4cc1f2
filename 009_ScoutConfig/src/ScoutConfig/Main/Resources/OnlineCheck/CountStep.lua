-- Counters: the pulse counters give a reading.
function CountStep()
    return checksensors("AnalogSensors", { "Count", "CountEx" })
end
