-- Ignition: the ignition sensors give a reading.
function IgnitionStep()
    return checksensors("DiscreteSensors", { "Ignition" })
end
