-- Identification: the driver, fueler and attachment readers give a reading.
function IdDataStep()
    return checksensors("DigitalSensors", { "IdData", "IdFueler", "IdAttachments" })
end
