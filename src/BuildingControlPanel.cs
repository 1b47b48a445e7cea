/*
 * Holds inspector references to a building panel's speed-up label, type sprite, time label and
 * progress bar.
 */
using UnityEngine;
public class BuildingControlPanel : MonoBehaviour {
    public UILabel speedup;
    public UISprite type;
    public UILabel time;
    public UIProgressBar progress;
}
