/*
 * Controls the NGUI textures of a selection arrow: it shows or hides them and tints them green for
 * a valid spot or red for an invalid one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectArrow : MonoBehaviour
{
    public List<UITexture> textures = new List<UITexture>();
    void Awake()
    {
        // A list filled in the inspector is kept, and only an empty one is filled from the child
        // textures.
        if (textures.Count <= 0)
        {
            textures = new List<UITexture>(GetComponentsInChildren<UITexture>());
        }
    }

    public void HideTexture()
    {
        for (int i = 0; i < textures.Count; i++)
        {
            if (textures[i].gameObject.activeInHierarchy)
                textures[i].gameObject.SetActive(false);
        }

    }

    public void ValidColor()
    {
        for (int i = 0; i < textures.Count; i++)
        {
            // Colors are given as 0–255 hex channels divided by 255, and alpha defaults to 1.
            textures[i].color = new Color(0x5c/(float)0xff, 0xd3/(float)0xff,0);
        }
    }
    public void InValidColor()
    {
        for (int i = 0; i < textures.Count; i++)
        {
            textures[i].color = new Color(0xf3 / (float)0xff, 0, 0);
        }
    }

    public void ShowTexture()
    {
        for (int i = 0; i < textures.Count; i++)
        {
            if (!textures[i].gameObject.activeInHierarchy)
                textures[i].gameObject.SetActive(true);
        }
    }
}
