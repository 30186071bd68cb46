using UnityEngine;
using EduUtils.Events;
using EduUtils.Interface.Navigation;

public class FendeTo_GameCloseButton : MonoBehaviour
{
    void Start()
    {
        this.gameObject.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(OnClose);
    }

    /// <summary>
    /// Handles the close event of the close inside the in game screen.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="type"></param>
    private void OnClose(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (!Navigator.getInstance().isLoading)
            {
                Navigator.getInstance().LoadLevel("Interface");
            }
        }
    }
}
