/*
 * Holds two private integer ids and exposes no member that reads or sets them.
 */
using UnityEngine;



using PlaneHexMap;
using HoneyComb;

namespace Construction
{
    public class ConstructionData 
    {
        int instance_id;
        int object_id;
    }
}
