-- Total mileage: the total mileage sensors give a reading.
function TotalRunStep()
    return checksensors("CanSensors", { "TotalRun" })
end
