/*
 * Queues usage events as local Stat rows and uploads them in one batch when stats are enabled.
 * Before posting, the device is registered if needed, and the rows are deleted only after the post
 * completes.
 */
using System;
using System.Linq;
using ActiveRecord.Mobile;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public static class StatsBusiness
    {
        /// <summary>
        /// async void, so callers cannot await it or see its errors; failures in the upload are
        /// logged as warnings and the rows stay for the next attempt.
        /// </summary>
        public async static void SendStatsFromDatabase(DeviceContext context)
        {
            if (CVAppSettings.App.ShouldSendStats)
            {
                // Read before the device registration and post, so the upload sends this snapshot.
                var stats = ActiveRecord.Mobile.ActiveModel<Stat>.All().ToList();

                try
                {
                    var deviceId = await DevicesBusiness.CreateDeviceIfNeeded(context);
                    await StatsClient.Post(deviceId, stats);
                    ActiveRecord.Mobile.ActiveModel<Stat>.DeleteAll();
                }
                catch(Exception e)
                {
                    CVLog.Warning("Error sending stats : {0} {1}",e.Message,e.StackTrace);
                }
            }
        }


        public static void AddStat(string serviceId, string itemId = null)
        {
            Stat stat = new Stat();
            stat.AppId = CVAppSettings.App.AppId;
            stat.Id = Guid.NewGuid().ToString();
            stat.ServiceId = serviceId;
            stat.ItemId = itemId;
            // Stored as a UTC Unix timestamp; the random GUID id keeps each event a separate row.
            stat.UnixTimestamp = DateTime.Now.ToUniversalTime().ToUnixTimestamp();
            CVLog.Info("Add stat : " + serviceId + " " + itemId);
            stat.Save();
        }
    }
}
