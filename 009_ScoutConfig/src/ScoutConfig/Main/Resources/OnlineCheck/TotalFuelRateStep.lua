-- Total fuel used: the total fuel rate sensors give a reading.
function TotalFuelRateStep()
    return checksensors("CanSensors", { "TotalFuelRate" })
end
