-- Beeper: the terminal is told to sound its beeper; the installer hears it.
function BeeperStep()
    beepon()
    return true
end
