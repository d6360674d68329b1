/*
 * Adds a CalendarEventModel appointment to the device calendar, returning a bool result.
 */
using System.Threading.Tasks;

namespace Toolbox.Interface {
    public interface IDeviceCalendar {
        Task<bool> AddAppointment(CalendarEventModel appointment);
    }
}
