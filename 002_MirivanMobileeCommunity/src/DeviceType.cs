/*
 * Supplies the values sent in the device-type and platform HTTP headers. The device type is "pad"
 * or "phone" depending on MobileDevice.IsPad.
 */
using System;

using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public static class DeviceType
    {
        public const string HttpHeaderKey = "X-Device-Type";
        public const string HttpHeaderKeyPlateform = "X-Device-Plateform";
        public const string Pad = "pad";
        public const string Phone = "phone";

        public static string CurrentDeviceType
        {            
            get
            {
                string deviceType = null;

                if (MobileDevice.IsPad)
                {
                    deviceType = Pad;
                }
                else
                {
                    deviceType = Phone;
                }

                return deviceType;
            }
        }

        public static string CurrentDevicePlateform
        {
            get
            {
                // Fixed value, returned whatever device the code runs on.
                return "android";                
            }
        }
    }
}
