-- Satellites: the navigation receiver sees satellites.
function SatellitesStep()
    local receivers = findsensors({ "Navigation" })
    if #receivers == 0 then
        return nil
    end
    local reading = waitforsensorvalue(receivers[1].Port, receivers[1].Number, 3000)
    local count = 0
    if reading.HasValue and reading.NumOfSatellites ~= nil then
        count = reading.NumOfSatellites
    end
    report.ConnectionSettings.satelliteCount = tostring(count)
    return count > 0
end
