-- Mechanisms: the mechanism position and motion sensors give a reading.
function MechanismPositionStateStep()
    return checksensors("DiscreteSensors", { "MechanismPositionState", "MechanismMoveState" })
end
