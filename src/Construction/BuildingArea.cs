/*
 * Defines two building area kinds and a string prefix constant.
 */
using UnityEngine;

namespace Construction
{
    public class BuildingArea
    {
        public enum Area
        {
            Normal,
            Arab
        }

        public const string ArabPrefix = "alabo_";
    }
}
