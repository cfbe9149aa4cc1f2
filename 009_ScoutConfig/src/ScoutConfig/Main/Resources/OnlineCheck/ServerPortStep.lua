-- Server: the address and port the terminal sends its data to are set.
function ServerPortStep()
    local address = findsetting("SERVER", "IP") or findsetting("SERVER", "ADDR")
    local port = findsetting("SERVER", "PORT")
    if address == nil and port == nil then
        return nil
    end
    report.ConnectionSettings.ipAddress1 = address or ""
    report.ConnectionSettings.port1 = port or ""
    return port ~= nil and port ~= "" and port ~= "0"
end
