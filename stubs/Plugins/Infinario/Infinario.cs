// Stand-in for the Infinario (Exponea) Unity SDK's core that the project's commands and provider use: the command interface, constants, time utilities, session events and the stored session times.
using System;
using UnityEngine;

namespace Infinario.Commands
{
    public interface Command
    {
        object Execute();
    }
}

namespace Infinario
{
    public static class Constants
    {
        public const string ENDPOINT_TRACK = "crm/events";
        public const string ENDPOINT_UPDATE = "crm/customers";
    }

    public static class Utils
    {
        // Seconds since 1970-01-01 UTC.
        public static double GetCurrentTimestamp()
        {
            return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public static bool IsDoubleDefined(double value)
        {
            return !double.IsNaN(value) && !double.IsInfinity(value);
        }
    }
}

namespace Infinario.SDK
{
    // The SDK's session tracking; the project never starts the SDK's own session tracking, so these are raised by nothing here.
    public static class Unity
    {
        public static event Action SessionStartEvent;
        public static event Action SessionEndEvent;
    }
}

namespace Infinario.Storage
{
    public class PersistentStorage
    {
        const string SessionStartKey = "infinario_session_start";
        const string SessionEndKey = "infinario_session_end";

        static PersistentStorage instance;

        public static PersistentStorage GetInstance()
        {
            return instance ?? (instance = new PersistentStorage());
        }

        // NaN when no session has been stored.
        public double GetSessionStartTimestamp()
        {
            return Read(SessionStartKey);
        }

        public double GetSessionEndTimestamp()
        {
            return Read(SessionEndKey);
        }

        static double Read(string key)
        {
            double value;
            if (PlayerPrefs.HasKey(key) && double.TryParse(PlayerPrefs.GetString(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return double.NaN;
        }
    }
}
