// The game's own class (missing from the first commit): the scene's list of sound variables, kept by name.
using System.Collections.Generic;
using UnityEngine;

public class AudioVariableMasterList : MonoBehaviour
{
    static AudioVariableMasterList _instance;

    readonly Dictionary<string, AudioVariableInfo> _variables = new Dictionary<string, AudioVariableInfo>();

    static AudioVariableMasterList instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<AudioVariableMasterList>();
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    // Registers every IAudioVariable in the scene, including those that never register themselves and those on
    // objects still inactive (a layer's parts, the tops waiting their turn).
    void Start()
    {
        foreach (var behaviour in FindObjectsOfType<MonoBehaviour>(true))
        {
            var audioVariable = behaviour as IAudioVariable;
            if (audioVariable != null) audioVariable.registerAudioVariables(this);
        }
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }

    // With no master list in the scene yet, the list's Start registers the caller instead.
    public static void registerAudioVariables(IAudioVariable audioVariable)
    {
        var master = instance;
        if (master != null) audioVariable.registerAudioVariables(master);
    }

    // One variable a name: a second registration of the name gets the same variable. A child named like
    // the variable with an AudioSource is the sound bound to it.
    public void registerAudioVariable(string name, ref AudioVariableInfo variable, float initial = 0f)
    {
        AudioVariableInfo existing;
        if (!_variables.TryGetValue(name, out existing))
        {
            existing = new AudioVariableInfo(name, initial);
            var child = transform.Find(name);
            if (child != null) existing.source = child.GetComponent<AudioSource>();
            _variables.Add(name, existing);
        }
        variable = existing;
    }
}
