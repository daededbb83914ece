// The game's own class (missing from the first commit): one named sound variable that the game sets or pulses.
using UnityEngine;

public class AudioVariableInfo
{
    // How long a pulse holds its value before the variable goes back.
    public const float PulseSeconds = 0.1f;

    public readonly string name;
    // The sound bound to this variable's name, if the master list has one: it plays while the value is above 0.
    public AudioSource source;

    float _value;
    float _pulseValue;
    float _pulseUntil = float.NegativeInfinity;

    public AudioVariableInfo(string name, float initial)
    {
        this.name = name;
        _value = initial;
    }

    public float value
    {
        get { return Time.time < _pulseUntil ? _pulseValue : _value; }
    }

    public void setValue(float v)
    {
        _value = v;
        _pulseUntil = float.NegativeInfinity;
        if (source == null) return;
        if (v > 0f && !source.isPlaying) source.Play();
        else if (v <= 0f) source.Stop();
    }

    public void pulseValue()
    {
        pulseValue(1f);
    }

    // Sets the value briefly, then it goes back to what setValue last gave; the bound sound plays once.
    public void pulseValue(float v)
    {
        _pulseValue = v;
        _pulseUntil = Time.time + PulseSeconds;
        if (source != null && v > 0f) source.Play();
    }
}
