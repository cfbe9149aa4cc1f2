-- Headlights: the dipped and main beam sensors give a reading.
function DimmerBeamStep()
    return checksensors("CanSensors", { "DimmerState", "BeamHeadlightsState" })
end
