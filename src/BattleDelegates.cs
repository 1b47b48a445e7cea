/// <summary>
/// Callback signatures for battle events; the turret ones carry a target index, or a unit id and a
/// damage value.
/// </summary>
public delegate void OnBallisaAttackStartDelegate();
public delegate void OnBallisaAttackStartFailue();
public delegate void OnTurretAttackStartDelegate(int targetIdx);
public delegate void OnTurretAttackFinishedDelegate();
public delegate void OnTurretHitTargetDelegate(int unitID, int damageVal);
public delegate void OnInterludeAnimationFinishedDeleagate();
