/*
 * Shows localized subtitle lines on a SpriteText at fixed times once StartSubtitles has been
 * called. Each Update compares the elapsed, pause-adjusted time against the in and out timing
 * arrays. Separate indices advance so that each line is shown once and cleared once. TimingsIn and
 * TimingsOut need at least as many entries as SubTitles.
 */
using UnityEngine;
using DG.Tweening;

public class SubtitleManager : MonoBehaviour
{
    public Locale.L[] SubTitles = new Locale.L[] { };

    //This float array is the timings in the subtitles are hard-coded in.
    //Edit these timings to match the timings of your subtitles.
    public float[] TimingsIn = new float[] { 8, 9.5f, 10.6f, 12.5f, 14.7f, 16f, 18.5f, 20.5f, 21.7f, 23.7f, 
        28f, 31f, 34f, 37f, 39f, 40.5f, 43.5f, 45.5f, 48f, 50.2f };//Seconds
    public float[] TimingsOut = new float[] { 9f, 10.5f, 11.6f, 14.5f, 15.7f, 17.5f, 20f, 21.5f, 23.3f, 27f, 
        30f, 32f, 35f, 38f, 40f, 42.5f, 44.5f, 47.5f, 50f, 52.5f };//Seconds

    private float _startTime;
    /// <summary>
    /// These are the next subtitle to show and the next to clear, and they advance independently.
    /// </summary>
    private int _subInIndex = 0;
    private int _subOutIndex = 0;
    private bool _isPlaying;

    public SpriteText SubText;

    private void Start()
    {
        _subInIndex = _subOutIndex = 0;
    }

    private float _totalPauseTime;
    private float _pauseStartTime;

    public float SubTime
    {
        // Seconds since StartSubtitles minus paused time: for example, a start at 5, now 20 and 3
        // seconds paused gives 12.
        get { return Time.time - _totalPauseTime - _startTime; }
    }


    public void StartSubtitles()
    {
        _startTime = Time.time;
        _isPlaying = true;
    }

    public void PauseSubtitles(bool shouldPause)
    {
        if (shouldPause)
        {
            // The pause start is stored one second ahead, so each resumed pause adds one second
            // less to the total.
            _pauseStartTime = Time.time + 1;
        }
        else
        {
            float pauseTime = Time.time - _pauseStartTime;
            _totalPauseTime += pauseTime;
        }
    }

    void Update()
    {
        // At most one line is shown and one cleared per frame, and the strict comparison shows a
        // line on the first frame after its time.
        if (_subInIndex < SubTitles.Length && _isPlaying && SubTime > TimingsIn[_subInIndex])
        {
            DisplaySubtitle(_subInIndex);
            _subInIndex++;
        }
        if (_subOutIndex < SubTitles.Length && _isPlaying && SubTime > TimingsOut[_subOutIndex])
        {
            HideSubtitles();
            _subOutIndex++;
        }
    }

    private void DisplaySubtitle(int subInd)
    {
        SubText.Text = Locale.Text(SubTitles[subInd]);
    }

    private void HideSubtitles()
    {
        SubText.Text = string.Empty;
    }
}
