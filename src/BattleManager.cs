/*
 * Unity component that publishes itself as the static instance on Awake and drives the battle each
 * frame by forwarding Update to BattleController.
 */
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    /// <summary>
    /// BattleManager
    /// </summary>
    protected static BattleManager _ins = null;
    public static BattleManager Instance()
    {
        return _ins;
    }
    public static Transform GetTransform()
    {
        return _ins == null ? null : _ins.transform;
    }
    void Awake()
    {
        _ins = this;
    }

    #region Update

    void Update()
    {
        BattleController.Instance().Update();
    }

    #endregion

    void OnDestory()
    {
        _ins = null;
    }
}
