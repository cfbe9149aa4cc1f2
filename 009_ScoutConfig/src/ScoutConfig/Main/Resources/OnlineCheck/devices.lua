-- The current terminal as the online check sees it: the report the steps fill (the blocks the
-- report data builder reads), the sensors of the device's ports by data type and their readings,
-- and its main settings.

function newreport()
    return { GeneralInformation = {}, ConnectionSettings = {}, DiscreteSensors = {}, AnalogSensors = {},
             CustomSensorBlockSensors = {}, DigitalSensors = {}, CanSensors = {} }
end

-- The sensors of the given data types on the ports of the current device.
function findsensors(types)
    local found = {}
    local wires = getcurrentdevicewirepreferences()
    local w = 0
    while wires[w] ~= nil do
        local wire = wires[w]
        local s = 0
        while wire.Sensors[tostring(s)] ~= nil do
            local sensor = wire.Sensors[tostring(s)]
            for _, datatype in ipairs(types) do
                if sensor.DataType == datatype then
                    found[#found + 1] = { Port = wire.PortNumber, Number = sensor.SensorNumber, Name = sensor.Name, Wire = wire.Name }
                end
            end
            s = s + 1
        end
        w = w + 1
    end
    return found
end

-- Waits for a reading of each sensor of the given types and adds a row for it to the report
-- block: nil when the terminal has no such sensor, else whether every one of them gave a reading.
function checksensors(block, types)
    local sensors = findsensors(types)
    if #sensors == 0 then
        return nil
    end
    local passed = true
    for _, sensor in ipairs(sensors) do
        local reading = waitforsensorvalue(sensor.Port, sensor.Number, 3000)
        local row = { Name = sensor.Name, Port = "Порт: " .. sensor.Wire, Status = tostring(reading.HasValue), Value = "" }
        if reading.HasValue then
            row.Value = tostring(reading.Value)
        end
        local rows = report[block]
        rows[#rows + 1] = row
        passed = passed and reading.HasValue
    end
    return passed
end

-- The value of the first main setting of the current device whose name holds every given part.
function findsetting(...)
    local settings = getcurrentdevicemainpreferences()
    local i = 0
    while settings[tostring(i)] ~= nil do
        local setting = settings[tostring(i)]
        local all = true
        for _, part in ipairs({...}) do
            if string.find(setting.Name, part, 1, true) == nil then
                all = false
            end
        end
        if all then
            return setting.Value
        end
        i = i + 1
    end
    return nil
end
