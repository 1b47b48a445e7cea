/*
 * Shows floating hurt numbers over a target through the HUD root. The HUD text child is built on
 * the first AddHurtData call and follows the target. Disabling the component destroys that child,
 * so a later call builds a new one.
 */
using UnityEngine;

public class useHUD : MonoBehaviour
{
    public Transform m_target;

    HUDText m_hudText;
    GameObject m_hudChild;

    void Start()
    {
        // With no HUD root there is nowhere to put the text, so the component removes itself.
        if (HUDRoot.go == null)
        {
            Destroy(this);
            return;
        }

        if (m_target == null)
        {
            m_target = transform;
        }
    }

    public void AddHurtData(object obj, Color c, float stayDuration, Vector3 offset)
    {
        // Offset is applied only when the child is created; offsets passed on later calls are
        // ignored.
        if (m_hudChild == null)
        {
            GameObject prefab = Resources.Load("Battle/Prefabs/HUDText") as GameObject;
            m_hudChild = NGUITools.AddChild(HUDRoot.go, prefab);
            m_hudText = m_hudChild.GetComponent<HUDText>();
            m_hudChild.AddComponent<TFollowTarget>().target = m_target;
            m_hudChild.GetComponent<TFollowTarget>().offset = offset;
        }

        // Guards against a prefab without a HUDText component.
        if (m_hudText != null)
        {
            m_hudText.Add(obj, c, stayDuration);
        }
    }

    void OnDisable()
    {
        if (m_hudChild != null)
        {
            Destroy(m_hudChild);
        }
    }
}
