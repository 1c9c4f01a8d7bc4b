// Stand-in for the SpriteStudio 5 player script (the play root the game's SSPUnit holds as
// _ssspr): draws no art; keeps the frame number, advances it each frame at the play rate and,
// when the asked number of plays is done, calls FunctionPlayEnd, so the game's waits end.
using UnityEngine;

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
    public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;

    /// <summary>Last frame of the animation; there is no art to take it from, so it is set here or by the loader.</summary>
    public int FrameNoEnd = 60;

    private float _frame;
    private float _rate = 1.0f;
    private int _times;
    private int _timesPlayed;
    private bool _playing;
    private bool _paused;

    public int FrameNoNow
    {
        get { return (int)_frame; }
    }

    /// <summary>Plays from frameStart (below 0: the first frame) at rateSpeed (0 or less: 1); times 0 loops until stopped.</summary>
    public bool AnimationPlay(int no, int times, int frameStart, float rateSpeed)
    {
        _frame = frameStart < 0 ? 0 : frameStart;
        _rate = rateSpeed > 0.0f ? rateSpeed : 1.0f;
        _times = times;
        _timesPlayed = 0;
        _playing = true;
        _paused = false;
        return true;
    }

    /// <summary>There is no art and so no list of labels: every label names the one animation played here.</summary>
    public int AnimationGetIndex(string label)
    {
        return 0;
    }

    public void AnimationStop()
    {
        _playing = false;
    }

    public void AnimationPause(bool flagSwitch)
    {
        _paused = flagSwitch;
    }

    public bool AnimationCheckPlay()
    {
        return _playing;
    }

    private void Update()
    {
        if (!_playing || _paused)
        {
            return;
        }
        _frame += _rate;
        if (_frame <= FrameNoEnd)
        {
            return;
        }
        _timesPlayed++;
        if (_times <= 0 || _timesPlayed < _times)
        {
            _frame -= FrameNoEnd + 1;
            return;
        }
        _frame = FrameNoEnd;
        _playing = false;
        if (FunctionPlayEnd != null)
        {
            FunctionPlayEnd(gameObject);
        }
    }
}
