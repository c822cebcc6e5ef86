/*
 * Registers this device with the server once and keeps the returned id in user preferences, so
 * later calls reuse it without a network request. The registration payload is built from the
 * Android display size, the default locale language, the device model and the SDK level. Clearing
 * the id also removes stored stats, and the next call registers again.
 */
using System;
using ActiveRecord.Mobile;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mirivan.Mobile.Toolkit;
using Java.Util;
using Java.Lang;

namespace Mirivan.Mobile.eCommunity
{
    public static class DevicesBusiness
    {
        const string DeviceIdKey = "deviceId";

        public async static System.Threading.Tasks.Task<Guid> CreateDeviceIfNeeded(DeviceContext context)
        {
            var  result = default(Guid);

            string deviceIdStr = CVUserPreferences.Instance.GetStringForKey(DeviceIdKey);

            // An empty string counts as no id, which is what DeleteDeviceId writes.
            if (string.IsNullOrEmpty(deviceIdStr))
            {
                var response = await DevicesClient.Post(GetDevice(context));
                result = response.Id;
                CVUserPreferences.Instance.SetValueForKey(DeviceIdKey, result.ToString());
            }
            else
            {
                // new Guid throws FormatException if the stored string is not a valid GUID.
                result = new Guid(deviceIdStr);
            }

            return result;
        }

        public static void DeleteDeviceId()
        {
            ActiveRecord.Mobile.ActiveModel<Stat>.DeleteAll();
            // The empty string makes the next CreateDeviceIfNeeded post a new registration.
            CVUserPreferences.Instance.SetValueForKey(DeviceIdKey, "");
        }

        private static APIDevice GetDevice(DeviceContext context)
        {
            var metrics = context.Activity.WindowManager.DefaultDisplay;
            int height = metrics.Height;
            int width = metrics.Width;

            var locale = Java.Util.Locale.Default;
            string lang = locale.Language;

            string model = Android.OS.Build.Model;
            // OS is sent as the numeric SDK level, not a release name.
            string version = Android.OS.Build.VERSION.SdkInt.ToString();

            return new APIDevice
            {
                Height = height,
                Width = width,
                LanguageCode = lang,
                Type = APIDevice.DeviceType.Android,
                Name = model,
                OS = version
            };
        }
    }
}
