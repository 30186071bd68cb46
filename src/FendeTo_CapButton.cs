/*
 * Sets up a menu cap so that clicking it either plays that cap's intro video or, when the game
 * isn't owned, opens the buy box through the scene's MainInterface. Start chooses between
 * sprite-based caps, which get a MouseEventSystem, and UI caps, which use their Button's onClick.
 * The names cap1game1 and cap1game2 are handled as owned whatever MainInterface.ownsGame says.
 * OpenCap builds a MovieConfig from the object's name and then loads the VideoPlayer scene; for
 * the object named intro it dispatches a movie navigation start event instead.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EduUtils.Events;
using EduUtils.Interface.Events;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using EduUtils.Visual;

public class FendeTo_CapButton : MonoBehaviour
{
    MouseEventSystem mouseEventSystem;

    public bool isIntroOffline = false;

    MainInterface mainInterface;

    void Start()
    {
        SpriteRenderer[] images = GetComponentsInChildren<SpriteRenderer>();
        // Caps with any child SpriteRenderer are treated as sprite buttons and driven by mouse
        // events, while caps without one are expected to carry a UI Button.
        if (images.Length != 0)
        {
            if (MainInterface.ownsGame || this.name == "cap1game1" || this.name == "cap1game2")
            {
                // open the cap if it exists
                mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
                MouseEventProccessor.Instance.captureMouseMouveEvents = true;
                mouseEventSystem.MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(HandleMouseEvent);
            }
            else
            {
                foreach (SpriteRenderer image in images)
                {
                    // Locked sprite caps get an EDUGrayscale component on every sprite so they
                    // render grey.
                    image.gameObject.AddComponent<EDUGrayscale>();
                }
                // show buy box if it doesn't.
                mouseEventSystem = gameObject.GetOrAddComponent<MouseEventSystem>();
                MouseEventProccessor.Instance.captureMouseMouveEvents = true;
                mouseEventSystem.MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(ShowBuyBox);
            }
        }
        else
        {
            // open the cap if it exists
            if (MainInterface.ownsGame || this.name == "cap1game1" || this.name == "cap1game2")
            {
                this.GetComponent<Button>().onClick.AddListener(OpenCap);
            }
            else
            {
                // show buy box if it doesn't.
                this.GetComponent<Button>().interactable = false;
                this.GetComponent<Button>().onClick.AddListener(() => { ShowBuyBox(null, MouseEventType.CLICK); });
            }
        }

        mainInterface = GameObject.FindObjectOfType<MainInterface>();
    }

    private void ShowBuyBox(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            this.mainInterface.showBuyBox(target, type);
        }
    }

    private void HandleMouseEvent(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            OpenCap();
        }
    }

    void OpenCap()
    {
        if (this.name != "intro")
        {
            string movieFile = this.gameObject.name;
            string menuReturn = "Interface";

            // Strips cap and game from the name, so cap1game2 becomes 12 and the movie is
            // c1i2.mp4; the name must leave at least two characters or the index throws.
            string capType = this.gameObject.name.Replace("cap", "").Replace("game", "");
            MovieConfig.Create("c" + capType[0] + "i" + capType[1] + ".mp4", movieFile, menuReturn, true, true, true, false, false, MovieConfig.MovieType.NORMAL, true);
            Navigator.getInstance().LoadLevel("VideoPlayer");
        }
        else
        {
            // open intro
            MovieConfig.Create("intro.mp4", "Interface", "Interface", true, true, false, false, false, MovieConfig.MovieType.NORMAL, false);

            NavigationEventSystem.getInstance().
                dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, ""));
        }
    }
}
