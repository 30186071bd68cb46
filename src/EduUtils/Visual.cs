using UnityEngine;

namespace EduUtils.Visual
{
    /// <summary>
    /// Shows one of its direct children at a time. The children are taken once, so a child later
    /// moved out still counts; the child shown when the scene was built stays the current one.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        private GameObject[] _children;
        private int currentChildIndex;

        public GameObject[] children
        {
            get
            {
                if (_children == null)
                {
                    _children = new GameObject[transform.childCount];
                    for (int i = 0; i < _children.Length; i++)
                    {
                        _children[i] = transform.GetChild(i).gameObject;
                    }
                    currentChildIndex = System.Math.Max(0, System.Array.FindIndex(_children, c => c.activeSelf));
                }
                return _children;
            }
        }

        public int CurrentChildIndex
        {
            get
            {
                return children.Length > 0 ? currentChildIndex : 0;
            }
        }

        public GameObject CurrentChild
        {
            get
            {
                return children[CurrentChildIndex];
            }
        }

        void Awake()
        {
            _ = children;
        }

        public void setCurrentChildIndex(int index)
        {
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == index);
            }
            currentChildIndex = index;
        }
    }

    public class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);

        public event ParticlySystemDoneDelegate ParticleSystemDone;

        protected void DispatchDone()
        {
            ParticleSystemDone?.Invoke(this);
        }
    }

    /// <summary>
    /// Raises ParticleSystemDone once its particle system is no longer alive, then destroys its object.
    /// </summary>
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        private bool done;

        void Update()
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            if (!done && (ps == null || !ps.IsAlive()))
            {
                done = true;
                DispatchDone();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Greys the SpriteRenderer of its object.
    /// </summary>
    public class EDUGrayscale : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<SpriteRenderer>().material = new Material(Shader.Find("EDUGrayscale"));
        }
    }

    public class EDUCam : MonoBehaviour
    {
        public static EDUCam Instance;

        public Camera attachedCamera;

        void Awake()
        {
            Instance = this;
            attachedCamera = GetComponent<Camera>();
        }
    }
}
