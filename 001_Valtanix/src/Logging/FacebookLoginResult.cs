namespace Valtanix.Plugins.Social
{
    public class FacebookLoginResult
    {
        public string UserId;
        public string AccessToken;
    }
}
