/*
 * Turns the mouse, read each frame by one shared MouseEventProccessor, into events on listener
 * components. Update finds the first collider under the pointer whose object or a parent carries a
 * MouseEventListener, then calls Raise on every listener of that object. GenericMouseEvent
 * subclasses pass the raise on to their MouseEvent subscribers with a target, either the
 * GameObject itself or its ObjectSequence. The processor keeps the hovered and the pressed object
 * between frames, so hover events come from changes of the hit, and a click needs the press and
 * the release on the same object. ColliderEventSystem separately forwards 2D trigger entries.
 */
using System.Linq;
using EduUtils.Visual;
using UnityEngine;

namespace EduUtils.Events
{
    public enum MouseEventType { CLICK, LEFT_CLICK, MouseDown, ENTER, OVER, EXIT }

    /// <summary>
    /// What the MouseEventProccessor raises mouse events on.
    /// </summary>
    public abstract class MouseEventListener : MonoBehaviour
    {
        void Awake()
        {
            // The processor that serves every listener is made with the first one.
            _ = MouseEventProccessor.Instance;
        }

        public abstract void Raise(MouseEventType type);
    }

    public abstract class GenericMouseEvent<T> : MouseEventListener
    {
        public delegate void MouseDelegate(T target, MouseEventType type);

        public event MouseDelegate MouseEvent;

        protected abstract T Target { get; }

        public override void Raise(MouseEventType type)
        {
            MouseEvent?.Invoke(Target, type);
        }
    }

    public class MouseEventSystem : GenericMouseEvent<GameObject>
    {
        protected override GameObject Target => gameObject;
    }

    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {
        /// <summary>
        /// The ObjectSequence is looked up on each raise rather than stored.
        /// </summary>
        protected override ObjectSequence Target => GetComponent<ObjectSequence>();
    }

    /// <summary>
    /// Finds the listening object under the mouse each frame (the hit object or its nearest listening parent)
    /// and raises its mouse events.
    /// </summary>
    public class MouseEventProccessor : MonoBehaviour
    {
        private static MouseEventProccessor instance;

        public bool captureMouseMouveEvents;

        private GameObject overObject;
        private GameObject downObject;

        public static MouseEventProccessor Instance
        {
            get
            {
                // Unity's == treats a destroyed processor as null, so a new one is made if the old
                // object was destroyed.
                if (instance == null)
                {
                    GameObject go = new GameObject("MouseEventProccessor");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<MouseEventProccessor>();
                }
                return instance;
            }
        }

        void Update()
        {
            Camera cam = Camera.main;
            GameObject hit = null;
            if (cam != null)
            {
                // Input.mousePosition has z 0, so the world point lies at the camera's depth; the
                // conversion to Vector2 for OverlapPointAll drops z, so that depth does not
                // matter.
                Vector3 world = cam.ScreenToWorldPoint(Input.mousePosition);
                // A collider with no listener on its object or any parent maps to null and is
                // skipped.
                hit = Physics2D.OverlapPointAll(world).Select(c => ListenerAbove(c.transform))
                    .FirstOrDefault(go => go != null);
            }

            // With captureMouseMouveEvents off, no ENTER, OVER or EXIT is raised and overObject is
            // left as it was.
            if (captureMouseMouveEvents && hit != overObject)
            {
                if (overObject != null)
                {
                    Raise(overObject, MouseEventType.EXIT);
                }
                if (hit != null)
                {
                    Raise(hit, MouseEventType.ENTER);
                    // OVER is raised once together with ENTER, not on every frame the pointer
                    // stays.
                    Raise(hit, MouseEventType.OVER);
                }
                overObject = hit;
            }

            if (Input.GetMouseButtonDown(0))
            {
                downObject = hit;
                if (hit != null)
                {
                    Raise(hit, MouseEventType.MouseDown);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Pressing on A and releasing on B gives no click on either; downObject is cleared
                // on every release.
                if (hit != null && hit == downObject)
                {
                    Raise(hit, MouseEventType.CLICK);
                    Raise(hit, MouseEventType.LEFT_CLICK);
                }
                downObject = null;
            }
        }

        /// <summary>
        /// The nearest object from the hit one up through its parents that listens, as for a click on a child.
        /// </summary>
        private static GameObject ListenerAbove(Transform hit)
        {
            while (hit != null && hit.GetComponent<MouseEventListener>() == null)
            {
                hit = hit.parent;
            }
            return hit != null ? hit.gameObject : null;
        }

        private static void Raise(GameObject target, MouseEventType type)
        {
            foreach (MouseEventListener listener in target.GetComponents<MouseEventListener>())
            {
                listener.Raise(type);
            }
        }
    }

    public class ColliderEventSystem : MonoBehaviour
    {
        public delegate void TriggerDelegate(ColliderEventSystem target, Collider2D other);

        public event TriggerDelegate TriggerEntered;

        void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered?.Invoke(this, other);
        }
    }
}
