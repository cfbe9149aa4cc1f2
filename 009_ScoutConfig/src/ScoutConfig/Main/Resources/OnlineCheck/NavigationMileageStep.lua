-- Navigation mileage: the mileage counted from the navigation gives a reading.
function NavigationMileageStep()
    return checksensors("CustomSensorBlockSensors", { "NavigationMileage" })
end
