-- Server connection: the state the terminal's modem last reported; it passes when connected.
local modemstates = { [0] = "нет данных", "нет сети", "нет сигнала", "нет соединения", "соединение", "соединено" }
function ServerConnectionStep()
    local state = modemstate(true)
    report.ConnectionSettings.status = modemstates[state] or tostring(state)
    return state == 5
end
