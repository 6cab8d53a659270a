/*
 * Reports that one of a peer connection's states moved from a previous value to a new one, and
 * converts the report to and from JSON. The report is tagged with the origin, remote and
 * connection identifiers and with the kind of state that changed. ToJson fills a map of keys to
 * JSON fragments through SerializeProperties, and FromJson builds an empty Request and passes each
 * key with its JSON value to DeserializeProperties. ChangedState is an enum, so the two private
 * helpers translate it to and from the text names used in the JSON.
 */
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric.StateChange
{
    internal class Request : RequestBase
    {
        public string OriginId { get; set; }
        public string RemoteId { get; set; }
        public string ConnectionId { get; set; }
        public string PreviousState { get; set; }
        public string NewState { get; set; }
        public ChangedStateType ChangedState { get; set; }

        internal string ToJson()
        {
            return ToJson(this);
        }

        internal static string ToJson(Request request)
        {
            return JsonSerializer.SerializeObject<Request>(request, (obj, jsonObject) =>
            {
                obj.SerializeProperties(jsonObject);
            });
        }

        internal static Request FromJson(string requestJson)
        {
            return JsonSerializer.DeserializeObject<Request>(requestJson, () =>
            {
                return new Request();
            }, (obj, key, valueJson) =>
            {
                obj.DeserializeProperties(key, valueJson);
            });
        }

        /// <summary>
        /// Base fields come first; the five string properties are added only when they are not
        /// null, but changedState is always written.
        /// </summary>
        protected override void SerializeProperties(Dictionary<string, string> jsonObject)
        {
            base.SerializeProperties(jsonObject);

            if (OriginId != null)
            {
                jsonObject["originID"] = JsonSerializer.SerializeString(OriginId);
            }
            if (RemoteId != null)
            {
                jsonObject["remoteID"] = JsonSerializer.SerializeString(RemoteId);
            }
            if (ConnectionId != null)
            {
                jsonObject["connectionID"] = JsonSerializer.SerializeString(ConnectionId);
            }
            if (PreviousState != null)
            {
                jsonObject["prevState"] = JsonSerializer.SerializeString(PreviousState);
            }
            if (NewState != null)
            {
                jsonObject["newState"] = JsonSerializer.SerializeString(NewState);
            }
            // A Request whose ChangedState was never set holds 0, which no ChangedStateType member
            // uses, so the helper's default branch gives null for this value.
            jsonObject["changedState"] = JsonSerializer.SerializeString(ChangedStateToString(ChangedState));
        }

        /// <summary>
        /// The base class sees each key first; keys are matched exactly, and any key not listed
        /// here leaves the properties as they were.
        /// </summary>
        protected override void DeserializeProperties(string key, string valueJson)
        {
            base.DeserializeProperties(key, valueJson);

            if (key == "originID")
            {
                OriginId = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "remoteID")
            {
                RemoteId = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "connectionID")
            {
                ConnectionId = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "prevState")
            {
                PreviousState = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "newState")
            {
                NewState = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "changedState")
            {
                ChangedState = ChangedStateFromString(JsonSerializer.DeserializeString(valueJson));
            }
        }

        /// <summary>
        /// Maps each of the four enum members to its camel-case name, for example IceGatheringState
        /// to iceGatheringState; any other value, including 0, returns null.
        /// </summary>
        private string ChangedStateToString(ChangedStateType type)
        {
            switch (type)
            {
                case ChangedStateType.ConnectionState:
                    return "connectionState";
                case ChangedStateType.IceConnectionState:
                    return "iceConnectionState";
                case ChangedStateType.IceGatheringState:
                    return "iceGatheringState";
                case ChangedStateType.SignalingState:
                    return "signalingState";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Reverses ChangedStateToString for its four names. Null or any unrecognised text, such as
        /// a name with different casing, falls back to ConnectionState instead of throwing.
        /// </summary>
        private ChangedStateType ChangedStateFromString(string typeString)
        {
            switch (typeString)
            {
                case "connectionState":
                    return ChangedStateType.ConnectionState;
                case "iceConnectionState":
                    return ChangedStateType.IceConnectionState;
                case "iceGatheringState":
                    return ChangedStateType.IceGatheringState;
                case "signalingState":
                    return ChangedStateType.SignalingState;
                default:
                    return ChangedStateType.ConnectionState;
            }
        }
    }
}
