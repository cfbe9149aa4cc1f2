-- Seat belts: the seat belt sensors give a reading.
function SeatBeltStateStep()
    return checksensors("CanSensors", { "SeatBeltState" })
end
