/*
 * SDItemInfo subclass whose Event override is empty, so it adds no event behaviour.
 */
using UnityEngine;
using GameConfigs;

public class SDArmyInfo : SDItemInfo
{
    protected override void Event()
    {
    }
}
