/*
 * Column keys for a scene's music and its dynamic setting, keyed by scene name.
 */
using UnityEngine;

/// <summary>
/// 场景音频配置
/// </summary>
public class Scene_Audio_Conf
{
    public static readonly string scene_name = "scene_name";
    public static readonly string music = "music";
    public static readonly string dynamic = "dynamic";
}
