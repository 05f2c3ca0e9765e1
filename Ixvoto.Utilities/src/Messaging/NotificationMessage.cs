/*
 * Holds the data for a user notification: a caption, text and an optional OK action, serialized
 * with Newtonsoft.Json except for the Context object. FocusOnLog builds an action of type
 * "FocusOnLog" whose single parameter is the log name.
 */
using System;
using Newtonsoft.Json;

namespace Ixvoto.Utilities.Messaging {
    public class NotificationMessageAction {
        public string Type { get; set; }
        public string[] Parameters { get; set; }

        public static NotificationMessageAction FocusOnLog(string logName) {
            return new NotificationMessageAction() {
                Type = nameof(FocusOnLog),
                Parameters = new[] { logName }
            };
        }
    }

    public class NotificationMessage {
        [JsonIgnore]
        public object Context { get; set; }

        public string Caption { get; set; }

        public string Message { get; set; }

        public NotificationMessageAction OkAction { get; set; }
    }
}
