/*
 * Captures one analytics track event. On Execute, it turns the event into a nested dictionary that
 * names the track endpoint and carries the customer IDs, project token, event type, properties and
 * timestamp.
 */
using System;
using System.Collections.Generic;

namespace Infinario.Commands
{
    [Serializable()]
    class TrackCommand : Command
    {
        private string eventType;
        private Dictionary<String, Object> properties;
        private double timestamp;
        private Dictionary<String, Object> ids;
        private String projectToken;

        public TrackCommand(string eventType, Dictionary<string, object> properties, double timestamp, String projectToken, Dictionary<String, Object> ids)
        {
            this.eventType = eventType;
            this.properties = properties;
            // An undefined timestamp is replaced with the current time here, so the event is
            // stamped when the command is built rather than when Execute runs.
            this.timestamp = Utils.IsDoubleDefined(timestamp) ? timestamp : Utils.GetCurrentTimestamp();
            this.ids = ids;
            this.projectToken = projectToken;
        }

        public Object Execute()
        {
            // The ids map goes under the key customer_ids. A null properties map is sent as an
            // empty dictionary, so the payload always carries a properties object. The ids map and
            // token are placed in the payload as given, even when null.
            return new Dictionary<string, object>() { {"name", Constants.ENDPOINT_TRACK}, 
                                                      {"data", new Dictionary<string, object>()
                                                              {
                                                            {"customer_ids",
                                                            ids}, {"project_id", projectToken}, {"type" , eventType}, {"properties",
                                                             properties == null
                                                            ?
                                                            new Dictionary<String, Object>()
                                                           :
                                                            properties}, {"timestamp", timestamp} }}
                                                    };

        }
    }
}
