// Stand-in for Plugin.Calendars: keeps the calendars and their events in memory, as the phone's
// calendar would, so that they can be read back; like the phone's, it refuses the app until the
// calendar permission is granted.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Calendars
{
    public static class CrossCalendars
    {
        public static CalendarsImplementation Current { get; } = new CalendarsImplementation();
    }

    public class CalendarsImplementation
    {
        /// <summary>
        /// Only this stub has this property. In Plugin.Calendars, calendars and events live in the
        /// device's calendar store. Here each event list is keyed by the Calendar object itself,
        /// which compares by reference.
        /// </summary>
        public Dictionary<Calendar, List<CalendarEvent>> Events { get; } = new Dictionary<Calendar, List<CalendarEvent>>();

        static void Allowed()
        {
            if (CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar).Result != PermissionStatus.Granted)
                throw new UnauthorizedAccessException("The calendar permission is not granted.");
        }

        public Task<IList<Calendar>> GetCalendarsAsync()
        {
            Allowed();
            lock (Events)
                return Task.FromResult<IList<Calendar>>(Events.Keys.ToList());
        }

        public Task<Calendar> CreateCalendarAsync(string name, string color = null)
        {
            Allowed();
            var calendar = new Calendar { Name = name, Color = color };
            lock (Events)
                Events.Add(calendar, new List<CalendarEvent>());
            return Task.FromResult(calendar);
        }

        public Task AddOrUpdateEventAsync(Calendar calendar, CalendarEvent calendarEvent)
        {
            Allowed();
            lock (Events)
            {
                var events = Events[calendar];
                if (!events.Contains(calendarEvent))
                    events.Add(calendarEvent);
            }
            return Task.CompletedTask;
        }
    }
}

namespace Plugin.Calendars.Abstractions
{
    public class Calendar
    {
        public string Name { get; set; }
        public string Color { get; set; }
    }

    public class CalendarEvent
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public IList<CalendarEventReminder> Reminders { get; set; }
    }

    public class CalendarEventReminder
    {
        public CalendarReminderMethod Method { get; set; }
        public TimeSpan TimeBefore { get; set; }
    }

    public enum CalendarReminderMethod
    {
        Default,
        Alert
    }
}
