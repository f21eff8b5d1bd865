// Stand-in for the rest of UnityEngine the game touches: GUI draws nothing; WWW does a real HTTP GET only to this machine
// and fails at once as offline otherwise; Social has no signed-in user; 2D colliders are plain switchable components.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum HorizontalWrapMode { Wrap = 0 }

    public class GUIStyle { }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public class BoxCollider2D : Behaviour { }
    public class CircleCollider2D : Behaviour { }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        string body = "", failure;

        public WWW(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsLoopback)
            {
                failure = "offline: no network";
                done = true;
                return;
            }
            Task.Run(async () =>
            {
                try { body = await client.GetStringAsync(uri); }
                catch (Exception e) { failure = e.Message; }
                done = true;
            });
        }

        public string text => done ? body : "";
        public string error => done ? failure : null;
        public override bool keepWaiting => !done;
    }

    public static class Social
    {
        sealed class Platform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser => this;
            public bool authenticated => false;
        }

        public static ISocialPlatform Active { get; } = new Platform();
        public static void ShowAchievementsUI() { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }
    public interface ISocialPlatform { ILocalUser localUser { get; } }
}
