/*
 * Holds the sprite, label and progress bar that a building status display fills in.
 */
using UnityEngine;

public class BuildingStatusPanel : MonoBehaviour
{

    public UISprite type;
    public UILabel time;
    public UIProgressBar progress;

}
