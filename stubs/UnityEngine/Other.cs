// Stand-in for the Unity engine (UnityEngine): attributes, UnityEngine.Events, UnityEngine.UI.Button and
// UnityEngine.Video.VideoPlayer, which shows no movie: it writes "movie URL" and ends a second later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Gives the game code the Unity attribute, event, button and video player types it needs, with
    /// the attributes reduced to markers and the video player printing instead of playing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public string url;

        public void Play()
        {
            Console.WriteLine("movie " + url);
            Engine.Schedule(this, 1f, -1, () => loopPointReached?.Invoke(this));
        }
    }
}
