-- Firmware: the terminal tells its type and version.
function FirmWareStep()
    local version = getterminalversion()
    report.ConnectionSettings.firmware = version
    return version ~= ""
end
