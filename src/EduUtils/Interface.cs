/*
 * Chains a movie between levels through static state. MovieConfig.Create stores the movie and the
 * level after it in latest. A navigation start event for a movie makes Navigator load the
 * VideoPlayer scene, whose MoviePlayer reads latest, plays the file and loads the next level when
 * playback reaches its end. Navigator and NavigationEventSystem are lazy singletons that create
 * each other, so whichever is asked for first wires the Navigator to NavigationStart.
 * MainInterface shows the buy box from a mouse event.
 */
using EduUtils.Events;
using EduUtils.Interface.Events;
using EduUtils.Interface.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace EduUtils.Interface
{
    /// <summary>
    /// The menu's component. ownsGame is the purchase state: there is no store here, so it stays false.
    /// </summary>
    public class MainInterface : MonoBehaviour
    {
        public static bool ownsGame = false;

        public GameObject buyBox;

        /// <summary>
        /// The signature matches GenericMouseEvent&lt;GameObject&gt;.MouseDelegate, so this can
        /// subscribe to a MouseEventSystem.
        /// </summary>
        public void showBuyBox(GameObject target, MouseEventType type)
        {
            buyBox.SetActive(true);
        }
    }

    /// <summary>
    /// The movie that the VideoPlayer scene plays next, and the levels around it.
    /// </summary>
    public class MovieConfig
    {
        public enum MovieType { NORMAL }

        public static MovieConfig latest;

        public string movieFile;
        public string levelAfterMovie;

        public static MovieConfig Create(string movieFile, string levelAfterMovie, string levelToReturn, bool flag1, bool flag2, bool flag3, bool flag4, bool flag5, MovieType movieType, bool lastFlag)
        {
            // Each call replaces latest, so the VideoPlayer scene plays whichever movie was
            // configured last.
            latest = new MovieConfig { movieFile = movieFile, levelAfterMovie = levelAfterMovie };
            return latest;
        }
    }

    /// <summary>
    /// The VideoPlayer scene's player: plays the latest MovieConfig's movie, then loads the level after it.
    /// </summary>
    public class MoviePlayer : MonoBehaviour
    {
        void Start()
        {
            // latest must be set by MovieConfig.Create before this scene starts; the lambda
            // captures this config, so a later Create does not change where this movie leads.
            MovieConfig config = MovieConfig.latest;
            VideoPlayer video = gameObject.GetOrAddComponent<VideoPlayer>();
            video.url = config.movieFile;
            video.loopPointReached += source => Navigator.getInstance().LoadLevel(config.levelAfterMovie);
            video.Play();
        }
    }
}

namespace EduUtils.Interface.Navigation
{
    /// <summary>
    /// Loads levels, and answers a navigation start event for a movie by loading the VideoPlayer scene.
    /// </summary>
    public class Navigator
    {
        private static Navigator instance;

        private AsyncOperation loading;

        public bool isLoading
        {
            // False before any load; true only while the latest LoadSceneAsync is still running.
            get { return loading != null && !loading.isDone; }
        }

        public static Navigator getInstance()
        {
            if (instance == null)
            {
                // The instance is stored before the event system is fetched, because that system's
                // creation calls back here and must find it, or the two would recurse.
                instance = new Navigator();
                NavigationEventSystem.getInstance().NavigationStart += instance.OnNavigationStart;
            }
            return instance;
        }

        public void LoadLevel(string name)
        {
            // Each call starts a new asynchronous load and replaces the tracked operation, so
            // isLoading follows only the latest one.
            loading = SceneManager.LoadSceneAsync(name);
        }

        private void OnNavigationStart(NavigationEventParams eventParams)
        {
            if (eventParams.eventType == NavigationEventParams.EventType.START && eventParams.targetType == NavigationEventParams.NavigationTargetType.MOVIE)
            {
                LoadLevel("VideoPlayer");
            }
        }
    }
}

namespace EduUtils.Interface.Events
{
    public class NavigationEventParams
    {
        public enum EventType { START }

        public enum NavigationTargetType { MOVIE }

        public readonly EventType eventType;
        public readonly NavigationTargetType targetType;

        public NavigationEventParams(EventType eventType, NavigationTargetType targetType, string target)
        {
            this.eventType = eventType;
            this.targetType = targetType;
        }
    }

    public class NavigationEventSystem
    {
        private static NavigationEventSystem instance;

        public delegate void NavigationDelegate(NavigationEventParams eventParams);

        public event NavigationDelegate NavigationStart;

        public static NavigationEventSystem getInstance()
        {
            if (instance == null)
            {
                instance = new NavigationEventSystem();
                Navigator.getInstance();
            }
            return instance;
        }

        public void dispatchNavivigationStartEvent(NavigationEventParams eventParams)
        {
            NavigationStart?.Invoke(eventParams);
        }
    }
}
