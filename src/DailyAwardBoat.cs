/*
 * Animates the daily-reward boat in the city. CheckAndMoveBoat sails it in only when the data
 * manager reports a pending daily reward. When the 15-second trip ends it stops the animation and
 * spawns the reward panel from the shared pool above the boat. GetOutOfHere returns the panel to
 * the pool and sails the boat back out over 10 seconds, then hides the boat model.
 */
using UnityEngine;

public class DailyAwardBoat : MonoBehaviour
{
    Transform cacheTrans;
    public Animator animator;
    Transform interfaceTrans;
    bool moving;
    public GameObject chuan;

    void Start()
    {
        // Cached for the panel spawn. That spawn happens only when the arrival tween ends, well
        // after Start.
        cacheTrans = transform;
    }

    public void CheckAndMoveBoat()
    {
        if (DataManager.Instance().HasDailyReward())
            MoveBoat();
    }

    public void GetOutOfHere()
    {
        moving = true;
        Scene.GetPool().Despawn(interfaceTrans);
        // The reverse of MoveBoat's trip: it starts at MoveBoat's end point and finishes at its
        // start point, in world space.
        TweenPosition tp = TweenPosition.Begin(gameObject, 10, new Vector3(-8.97f, -0.465f, 10.94f), true);
        // Setting value and from together makes the tween start from the fixed point instead of
        // wherever the boat is now.
        tp.value = tp.from = new Vector3(-6.7f, -0.47f, 7.8f);
        tp.SetOnFinished(() =>
        {
            NGUITools.SetActive(chuan, false);
            moving = false;
        });
        // Turns the boat to face its direction of travel before it moves.
        transform.forward = (tp.to - tp.from).normalized;
    }

    // The panel comes from the shared pool, which outlives the city: it goes back to the pool when
    // the boat goes with its scene.
    void OnDestroy()
    {
        if (interfaceTrans != null && Scene.GetPool().IsSpawned(interfaceTrans))
            Scene.GetPool().Despawn(interfaceTrans);
    }

    /// <summary>
    /// Also callable from the inspector context menu, bypassing the reward check.
    /// </summary>
    [ContextMenu("Move Boat")]
    private void MoveBoat()
    {
        moving = true;
        NGUITools.SetActive(chuan, true);
        // State 1 plays while sailing; the finish callback sets it back to 0.
        animator.SetInteger("State", 1);
        TweenPosition tp = TweenPosition.Begin(gameObject, 15, new Vector3(-6.7f, -0.47f, 7.8f), false);
        tp.value = tp.from = new Vector3(-8.97f, -0.465f, 10.94f);
        tp.SetOnFinished(() =>
        {
            animator.SetInteger("State", 0);
            interfaceTrans = Scene.GetPool().Spawn("DailyAwardInterface");
            // Places the panel 0.6 units above the boat.
            interfaceTrans.position = cacheTrans.position + Vector3.up * 0.6f;
            moving = false;
        });
        transform.forward = (tp.to - tp.from).normalized;
    }
}
