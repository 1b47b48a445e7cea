/*
 * Spawns one tinted marker per hex under this object and destroys them all on Reset; the latest
 * instance to wake is reachable through the static instance field. Markers from several ShowRing
 * calls pile up until Reset clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyComb;

/// <summary>
/// Marks hexes of the battle map with a coloured marker each (WorldRegionUtil.ShowRing).
/// </summary>
public class BattleHexMarkers : MonoBehaviour
{
    public static BattleHexMarkers instance;

    public GameObject markerPrefab;
    private List<GameObject> mMarkers = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // Only the object it points to clears the field, so destroying an older instance leaves a
        // newer one in place.
        if (instance == this)
        {
            instance = null;
        }
    }

    public void ShowRing(List<Vector3i> hexes, Color color)
    {
        foreach (Vector3i hex in hexes)
        {
            GameObject marker = Instantiate(markerPrefab) as GameObject;
            marker.transform.parent = transform;
            // Raised a hundredth of a unit above the hex centre, so the marker sits just over the
            // ground.
            marker.transform.position = HexCoordinates.HexToWorld3D(hex) + Vector3.up * 0.01f;
            Renderer render = marker.GetComponentInChildren<Renderer>();
            if (render != null)
            {
                // Reading material gives each marker its own material copy, so one marker's tint
                // never changes another's.
                render.material.color = color;
            }
            mMarkers.Add(marker);
        }
    }

    public void Reset()
    {
        foreach (GameObject marker in mMarkers)
        {
            Destroy(marker);
        }
        mMarkers.Clear();
    }
}
