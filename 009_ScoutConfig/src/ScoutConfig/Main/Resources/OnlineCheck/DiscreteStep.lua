-- Discrete inputs: the discrete sensors give a reading.
function DiscreteStep()
    return checksensors("DiscreteSensors", { "DiscreteState", "DiscreteSensors" })
end
