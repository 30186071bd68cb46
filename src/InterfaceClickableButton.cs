using UnityEngine;

public class InterfaceClickableButton : MonoBehaviour
{
    /// <summary>
    /// World position of the button.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            return transform.position;
        }
        private set
        {
        }
    }
}
