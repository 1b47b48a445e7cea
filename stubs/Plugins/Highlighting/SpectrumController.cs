// Stand-in for the HighlightingSystem plug-in: the outline state of an object (on or off, and its colour). With no
// renderer, fading in and out is immediate. The game uses the component under two names: SpectrumController and the
// library's HighlightableObject.
using UnityEngine;

public class SpectrumController : MonoBehaviour
{
    public Color OutlineColor = Color.white;
    /// <summary>Whether the constant outline is on.</summary>
    internal bool constantly;

    public void ConstantOnImmediate() => constantly = true;
    public void ConstantOffImmediate() => constantly = false;
    public void ConstantSwitch() => constantly = !constantly;
    public void ConstantSwitchImmediate() => constantly = !constantly;
    public void Off() => constantly = false;
}

public class HighlightableObject : SpectrumController { }
