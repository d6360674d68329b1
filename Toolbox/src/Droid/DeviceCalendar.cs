/*
 * Opens the system calendar's insert screen, prefilled from a CalendarEventModel. Start and end
 * times are sent as Unix-epoch milliseconds, with a fixed GMT+8 time zone.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Provider;
using Xamarin.Forms;
using Toolbox.Droid;
using Toolbox.Interface;

[assembly: Dependency(typeof(DeviceCalendar))]

namespace Toolbox.Droid
{
    /// <summary>
    /// 加入日曆
    /// </summary>
    public class DeviceCalendar : IDeviceCalendar
    {
        /// <summary>
        /// The Unix epoch in UTC, the base for the millisecond timestamps the calendar intent
        /// expects.
        /// </summary>
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 添加行事曆
        /// </summary>
        public async Task<bool> AddAppointment(CalendarEventModel appointment)
        {
            Intent intent = new Intent(Intent.ActionInsert);

            intent.PutExtra("title", appointment.Title);
            // The location/time text and the description are joined with one space.
            intent.PutExtra("description", appointment.WhereWhen + " " + appointment.Description);
            intent.PutExtra("beginTime", CurrentTimeMillis(appointment.ExpireDate));
            // A day event ends one day after ExpireDate; otherwise it ends one second after.
            // Because allDay is false, both are shown as timed events.
            intent.PutExtra("endTime", CurrentTimeMillis(appointment.IsDay == true ? appointment.ExpireDate.AddDays(1) : appointment.ExpireDate.AddSeconds(1)));
            intent.PutExtra("allDay", false);
            intent.PutExtra("eventTimezone", "GMT+8");
            intent.PutExtra("eventEndTimezone", "GMT+8");
            intent.SetData(CalendarContract.Events.ContentUri);

            (Forms.Context as Android.App.Activity).StartActivity(intent);
            // Returns true once the insert screen is started, whether or not the user saves the
            // event.
            return true;
        }

        private long CurrentTimeMillis(DateTime date)
        {
            // Converts to UTC first, so local times are shifted before subtracting. For example,
            // 1970-01-01 00:00:01 UTC gives 1000.
            return (long)(date.ToUniversalTime() - Jan1st1970).TotalMilliseconds;
        }
    }
}
