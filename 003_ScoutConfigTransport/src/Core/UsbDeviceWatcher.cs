/*
 * Watches WMI for Plug and Play entity events and raises DeviceInserted or DeviceRemoved with an
 * id taken from the device's PNPDeviceID, but only when the entity's ClassGuid equals the stored
 * constant. Start builds and starts a ManagementEventWatcher, and Stop unsubscribes and clears it
 * so a later Start creates a fresh one. Exceptions in all three paths are caught and passed to
 * ExceptionThrown, and any exception from that handler is discarded.
 */
using System;
using System.Management;

namespace ScoutConfig.Transport.Core
{
    public class UsbDeviceWatcher
    {
        static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        ManagementEventWatcher _eventWatcher;
        ManagementObjectSearcher _searcher;

        public event EventHandler<UsbDeviceEventHandler> DeviceInserted;
        public event EventHandler<UsbDeviceEventHandler> DeviceRemoved;
        public event Action<Exception> ExceptionThrown;

        public void Start(int intervalSeconds)
        {
            try
            {
                // intervalSeconds becomes the WMI WITHIN polling period, so a value of 2 lets a
                // change surface up to about two seconds late.
                var query = "select * from __InstanceOperationEvent within " + intervalSeconds + " where (TargetInstance ISA \"Win32_PnPEntity\")";
                _eventWatcher = new ManagementEventWatcher(new EventQuery(query));
                _eventWatcher.EventArrived += eventWatcher_EventArrived;
                _eventWatcher.Start();
            }
            catch (Exception ex)
            {
                // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
                // between the check and the call.
                var f = ExceptionThrown;
                if (f != null)
                    try
                    {
                        f(ex);
                    }
                    catch
                    {

                    }
            }
        }

        public void Stop()
        {
            try
            {
                var ew = _eventWatcher;
                if (ew == null)
                    return;
                ew.Stop();
                ew.EventArrived -= eventWatcher_EventArrived;
                _eventWatcher = null;
            }
            catch (Exception ex)
            {
                var f = ExceptionThrown;
                if (f != null)
                    try
                    {
                        f(ex);
                    }
                    catch
                    {

                    }
            }
        }

        void eventWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                var eventInfo = e.NewEvent;
                // Creation events are reported as insertions and deletion events as removals;
                // modification events are ignored.
                var isInsertedEvent = eventInfo.ClassPath.ClassName == "__InstanceCreationEvent";
                var targetInstance = (ManagementBaseObject)eventInfo.GetPropertyValue("TargetInstance");
                var classGuidStr = (string)targetInstance.GetPropertyValue("ClassGuid");
                var pnpDeviceId = (string)targetInstance.GetPropertyValue("PNPDeviceID");
                // A null or malformed ClassGuid makes this constructor throw, which sends the
                // error to ExceptionThrown instead of raising a device event.
                var classGuid = new Guid(classGuidStr);
                if (classGuid != GUID_DEVINTERFACE_USB_DEVICE)
                    return;
                // For "USB\VID_1234&PID_5678\SERIAL" the parts are USB, VID_1234, PID_5678 and
                // SERIAL, so deviceId becomes "VID_1234".
                var splittedStr = pnpDeviceId.Split(new[] {"&", @"\"}, StringSplitOptions.RemoveEmptyEntries);
                // Ids with fewer than two segments have no second token and are dropped without
                // any event.
                if (splittedStr.Length < 2)
                    return;
                var deviceId = splittedStr[1];
                if (isInsertedEvent)
                {
                    var f = DeviceInserted;
                    if (f != null)
                        f(this, new UsbDeviceEventHandler(deviceId));
                }
                else if (eventInfo.ClassPath.ClassName == "__InstanceDeletionEvent")
                {
                    var f = DeviceRemoved;
                    if (f != null)
                        f(this, new UsbDeviceEventHandler(deviceId));
                }
            }
            catch (Exception ex)
            {
                var f = ExceptionThrown;
                if (f != null)
                    try
                    {
                        f(ex);
                    }
                    catch
                    {

                    }
            }
        }
    }

}
