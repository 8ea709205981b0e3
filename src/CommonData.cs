namespace QuadaNex
{
    /// <summary>
    /// Addresses of the other apps and the social pages, set in the scene.
    /// </summary>
    public class CommonData : MonoSingleton<CommonData>
    {
        public string[] OTHER_APP_GOOGLE_ID;
        public string[] OTHER_APP_GOOGLE_URL;
        public string PUBLISHER_FB;
        public string DEVELOPER_FB;
        public string PUBLISHER_TW;
    }
}
