-- Finally: the installer's and the vehicle's details go into the report, which is saved.
function FinallyStep()
    local info = getserviceinfo()
    local general = report.GeneralInformation
    general["performingСompany"] = info["PerformingСompany"]
    general.fullName = info.FullName
    general.phoneNumber = info.PhoneNumber
    general.workTime = info.WorkTime
    general.workNumber = info.WorkNumber
    general.terminalId = info.TerminalId
    general["owningСompany"] = info.CompanyName
    general.gosNumber = info.RegistrationNumber
    general.simNumber = info.SimNumber
    general.brand = info.VehicleBrand
    general.model = info.VehicleModel
    general.vehicleType = info.VehicleType
    general.comment = info.OnlineFormComment
    createservicereport("", report, true)
    return true
end
