using UnityEngine;
/// <summary>
/// Script for controlling a selection mask
/// </summary>
public class TSCTwinkle : MonoBehaviour
{
    protected Material Mat;

    /// <summary>
    /// renderer.material gives this object its own material instance, so selection changes do not
    /// affect other renderers sharing the material.
    /// </summary>
    private void Awake()
    {
        Mat = renderer.material;
    }

    private void Start()
    {
        Twinkle(true);
    }

    /// <summary>
    /// Set the selection state
    /// </summary>
    public void Twinkle(bool select)
    {
        // Turning selection off only clears _Select; color and speed keep their last values.
        Mat.SetInt("_Select", select ? 1 : 0);
        if (select)
        {
            Mat.SetColor("_SelectColor", new Color(0.512f, 0.512f, 0.512f, 1f));
            Mat.SetFloat("_Speed", 6);
        }
    }

}
