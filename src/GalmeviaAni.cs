/*
 * When the scene starts, this hides the optional dark background object and then plays the movie
 * at MoviePath full screen through Handheld.
 */
using UnityEngine;

public class GalmeviaAni : MonoBehaviour
{
    public string MoviePath;
    public bool isAutoPlay = false;
    
    public GameObject DarkBg = null;

    public AudioSource movSource;

    private void Start()
    {
        HideDarkBg();
        PlayAnimation();
    }

    /// <summary>
    /// 隐藏背景
    /// </summary>
    private void HideDarkBg()
    {
        if(DarkBg != null)
        {
            DarkBg.SetActive(false);
        }
    }

    /// <summary>
    /// 视频播放
    /// </summary>
    public void PlayAnimation()
    {
        // The background colour is written as 0–1 components (45, 184 and 229 out of 255) and is
        // fully opaque.
        Color backgroundColor = new Color(45.0f/255.0f, 184.0f/255.0f, 229.0f/255.0f, 1f);
        // Any input cancels playback, and AspectFill scales the movie to fill the screen while
        // keeping its aspect ratio.
        Handheld.PlayFullScreenMovie(MoviePath, backgroundColor, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
    }

    public void StopAnimation()
    {
    }

    public void PauseAnimation(bool pBool)
    {

    }

}
