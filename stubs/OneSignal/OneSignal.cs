// Stand-in for the OneSignal push plug-in: the init builder, tags, the device's player id, and
// notifications the player opens (the host's `notify`).
using System;
using System.Collections.Generic;

public class OSNotificationPayload { public Dictionary<string, object> additionalData; }
public class OSNotification { public bool isAppInFocus; public OSNotificationPayload payload = new OSNotificationPayload(); }
public class OSNotificationOpenedResult { public OSNotification notification = new OSNotification(); }

public static class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    static NotificationOpened opened;

    public class Builder
    {
        public Builder InFocusDisplaying(OSInFocusDisplayOption option) { return this; }
        public Builder HandleNotificationOpened(NotificationOpened handler) { opened = handler; return this; }
        public void EndInit() { }
    }

    public static Builder StartInit(string appId, string googleProjectNumber = null) { return new Builder(); }
    public static void SendTag(string key, string value) { }
    /// <summary>The push player id of this device.</summary>
    public static void IdsAvailable(Action<string, string> callback)
    {
        callback("push-" + UnityEngine.SystemInfo.deviceUniqueIdentifier, "token");
    }
    /// <summary>The player opens a notification carrying this additional data while the app is in the background.</summary>
    public static void Open(Dictionary<string, object> additionalData)
    {
        var result = new OSNotificationOpenedResult();
        result.notification.payload.additionalData = additionalData;
        opened?.Invoke(result);
    }
}
