// Stand-in for the mobile local notifications plugin: scheduled notifications are kept in memory and printed, none is delivered.
using System;
using System.Collections.Generic;

namespace Services
{
    public static class LocalNotifications
    {
        public class Notification
        {
            public DateTime FireDate;
            public string Text;
        }

        // Pending notifications, in the order scheduled.
        public static List<Notification> Scheduled = new List<Notification>();

        public static void Register()
        {
            Console.WriteLine("[Notifications] registered");
        }

        public static void Schedule(DateTime fireDate, string text)
        {
            Scheduled.Add(new Notification { FireDate = fireDate, Text = text });
            int days = (int)Math.Round((fireDate - DateTime.Now).TotalDays);
            Console.WriteLine("[Notifications] scheduled in " + days + (days == 1 ? " day: " : " days: ") + text);
        }

        public static void ClearAll()
        {
            Console.WriteLine("[Notifications] cleared " + Scheduled.Count);
            Scheduled.Clear();
        }
    }
}
