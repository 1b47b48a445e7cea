using UnityEngine;

/// <summary>
/// What a tap on the battle map does in the current battle mode (IBSTouch.Handler()).
/// </summary>
public interface IBSceneTouch
{
    bool Filter();
    void Init();
    void Touch(Vector3 pos);
    void SetPickTouchUnit(ArmyUnit unit);
}
