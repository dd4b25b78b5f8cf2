// Stand-in for OneSignal's Xamarin SDK: the player id is made once and kept in the settings store;
// the notification-opened handler is kept so that the host can open a notification.
using System;
using Com.OneSignal.Abstractions;
using Plugin.Settings;

namespace Com.OneSignal.Abstractions
{
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public delegate void NotificationOpened(OSNotificationOpenedResult result);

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
        public string title;
    }
}

namespace Com.OneSignal
{
    public class OneSignal
    {
        NotificationOpened _notificacaoAberta;

        public static OneSignal Current { get; } = new OneSignal();

        public OneSignal StartInit(string appId) => this;

        public OneSignal HandleNotificationOpened(NotificationOpened handler)
        {
            _notificacaoAberta = handler;
            return this;
        }

        public void EndInit()
        {
        }

        public void IdsAvailable(IdsAvailableCallback callback)
        {
            var playerId = CrossSettings.Current.GetValueOrDefault("OneSignalPlayerId", null);
            if (playerId == null)
                CrossSettings.Current.AddOrUpdateValue("OneSignalPlayerId", playerId = Guid.NewGuid().ToString());
            callback(playerId, null);
        }

        /// <summary>The user opens a push notification with this title.</summary>
        public void AbrirNotificacao(string titulo) => _notificacaoAberta?.Invoke(new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { title = titulo } }
        });
    }
}
