-- Tachograph: the tachograph state gives a reading.
function TahoStep()
    return checksensors("DigitalSensors", { "TahoState" })
end
