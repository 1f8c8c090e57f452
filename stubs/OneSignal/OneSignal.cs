// Stand-in for the OneSignal Unity SDK 2.x (global namespace): a push-notification service that never
// calls out. The only way a notification reaches the client is RaiseNotificationOpened, called by a
// test or host, which hands it to the handler registered through EndInit.
using System.Collections.Generic;

public static class OneSignal
{
    public enum OSInFocusDisplayOption
    {
        None
    }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    private static NotificationOpened openedHandler;

    public static Builder StartInit(string appId, string googleProjectNumber)
    {
        return new Builder();
    }

    /// <summary>Calls the handler registered by EndInit, if any.</summary>
    public static void RaiseNotificationOpened(OSNotificationOpenedResult result)
    {
        if (openedHandler != null) openedHandler(result);
    }

    public sealed class Builder
    {
        private NotificationOpened opened;

        internal Builder()
        {
        }

        public Builder InFocusDisplaying(OSInFocusDisplayOption option)
        {
            return this;
        }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            openedHandler = opened;
        }
    }
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}
