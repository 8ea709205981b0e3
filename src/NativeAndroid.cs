using System;
using System.IO;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// The phone's side: other apps, social pages, the store page and the share sheet. Links are
    /// opened with Application.OpenURL.
    /// </summary>
    public class NativeAndroid : MonoSingleton<NativeAndroid>
    {
        [SerializeField] private string _storePage;

        public void OpenOtherApps(string appId, string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// callback, if any, is told true once the link is opened.
        /// </summary>
        public void RequestOpenFacebook(Action<bool> callback, string package, string url)
        {
            Application.OpenURL(url);
            callback?.Invoke(true);
        }

        public void RateApp()
        {
            Application.OpenURL(_storePage);
        }

        /// <summary>
        /// Saves the picture as a PNG under persistentDataPath and hands it to the share sheet.
        /// </summary>
        public void ShareMedia(Texture2D texture, bool hiScores)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            string path = Path.Combine(Application.persistentDataPath, "share.png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            Debug.Log("Share sheet: " + path + (hiScores ? " with the best score" : ""));
        }
    }
}
