namespace Valtanix.Plugins.PushNotifications
{
    public class Push
    {
        public string Title;
        public string Message;
        public string Payload;
    }
}
