/*
 * Captures a customer property update. On Execute, it builds a nested dictionary that names the
 * update endpoint and carries the customer IDs, project token and properties.
 */
using System;
using System.Collections.Generic;

namespace Infinario.Commands
{
    [Serializable()]
    class UpdateCommand : Command
    {
        private Dictionary<String, Object> properties;
        private String projectToken;
        private Dictionary<String, Object> ids;

        public UpdateCommand(Dictionary<String, Object> properties, String projectToken, Dictionary<String, Object> ids)
        {
            this.properties = properties;
            this.projectToken = projectToken;
            this.ids = ids;
        }

        public Object Execute()
        {
            // Unlike the track payload, the IDs go under the key ids, and no type or timestamp is
            // included. Null properties are sent as an empty dictionary.
            return new Dictionary<string, object>() { {"name", Constants.ENDPOINT_UPDATE}, 
                                                      {"data", new Dictionary<string, object>()
                                                              {
                                                            {"ids", ids }, {"project_id", projectToken}, {"properties",
                                                             properties == null
                                                            ?
                                                            new Dictionary<String, Object>()
                                                           :
                                                            properties} }}
                                                    };

        } 
    }
}
