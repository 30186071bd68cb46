using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FendeTo_MainGameScript : MonoBehaviour
{
    protected bool gameIsDead;

    /// <summary>
    /// Called to end the current game and play the win/lose video.
    /// </summary>
    /// <param name="state"></param>
    public virtual void die(int state)
    {
        // to avoid calling die more than 1 time
        if (gameIsDead)
        {
            Debug.LogWarning("Cannot call die more than 1 time!!!");
            return;
        }

        gameIsDead = true;

        string capType = SceneManager.GetActiveScene().name.Replace("cap", "").Replace("game", "");
        MovieConfig.Create("c" + capType[0] + "o" + capType[1] + (state == 1 ? "g" : "b") + ".mp4", "Interface", SceneManager.GetActiveScene().name, true, true, true, true, false, MovieConfig.MovieType.NORMAL, true);
        Navigator.getInstance().LoadLevel("VideoPlayer");
    }
}
