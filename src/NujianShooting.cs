/*
 * Moves a projectile from start to target with a TweenPosition and reports each atom attack when
 * the projectile would reach that attack's hex. DoPlay must run first: it fills a delay list
 * parallel to lstAtomAttacks, arms the first checkpoint, hides the visible child until the start
 * delay ends and starts the tween. Update then walks the checkpoints in order against the time
 * since DoPlay. It fires the hit callback for each reached entry, and on the last one it reports
 * completion and destroys the object.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public delegate void OnBallisaHitTargetDelegate(Ballista2AtomAttack atomattack);
public delegate void OnBallisaAttackFinishedDelegate();
public class NujianShooting : MonoBehaviour
{
    private float moveSpeed = 20f;
    ArmyUnit unit = null;
    List<Ballista2AtomAttack> lstAtomAttacks = null;
    List<float> lstDelayTime = new List<float>();
    private float startTimeStamp = 0f;
    private float curDeltaTime = 0f;
    private float delayStarttime = 0f;
    private event OnBallisaHitTargetDelegate ballisaHitTargetCallback;
    private event OnBallisaAttackFinishedDelegate ballisaAttackFinishedCallback;
    private int iCheckIndex = -1;

    /// <summary>
    /// Stops Update after the finish callback, since Destroy only takes effect at the end of the
    /// frame.
    /// </summary>
    private bool bFinished = false;
    public void DoPlay( int unitID, Vector3 startPos, Vector3 targetPos,  float speed, float delaytime, List<Ballista2AtomAttack> lstAtomAttacks, OnBallisaHitTargetDelegate hitTargetFunc=null, OnBallisaAttackFinishedDelegate finishedCallback=null)
    {
        unit = HubDataUtil.Get_ArmyUnit(unitID);
        moveSpeed = speed;
        delayStarttime = delaytime;
        this.lstAtomAttacks = lstAtomAttacks;
        ballisaHitTargetCallback = hitTargetFunc;
        ballisaAttackFinishedCallback = finishedCallback;
        // moveSpeed is set above because InitDelaytimeList divides by it; UpdateNextDeltaTimeStamp
        // then moves iCheckIndex from -1 to the first entry.
        InitDelaytimeList();
        UpdateNextDeltaTimeStamp();

        if (delaytime != 0f)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            StartCoroutine(ShowVisible(delaytime));
        }

        TweenPosition tp = this.GetComponent<TweenPosition>();
        if (tp == null)
        {
            tp = this.gameObject.AddComponent<TweenPosition>();
        }
        tp.ResetToBeginning();
        tp.delay = delaytime;
        tp.from = startPos;
        tp.to = targetPos;
        // Sets a duration so the tween moves at speed units per second; e.g. 30 units at speed 20
        // takes 1.5 s, counted after the delay.
        tp.duration = Vector3.Distance( startPos, targetPos) / speed;
        tp.PlayForward();
        startTimeStamp = Time.time;
    }

    private IEnumerator ShowVisible( float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        transform.GetChild(0).gameObject.SetActive(true);
    }

    private void OnHitTargetCallback()
    {
        if (ballisaHitTargetCallback != null)
        {
            // Reads by iCheckIndex, so lstAtomAttacks and lstDelayTime must stay aligned by index.
            Ballista2AtomAttack atomAttack = lstAtomAttacks[iCheckIndex];
            ballisaHitTargetCallback(atomAttack);
        }
    }
    private void OnFinishedCallback()
    {
        if (ballisaAttackFinishedCallback != null)
        {
            ballisaAttackFinishedCallback();
        }
    }
    private void InitDelaytimeList()
    {
        Vector3 v3 = Vector3.zero;
        for (int i = 0; i < lstAtomAttacks.Count; i++)
        {
            AtomAttack atomAttack = lstAtomAttacks[i];
            // Entries with idx -1 keep -1 and fire no hit. For the others, the hex's 2D position
            // maps to x and z at the projectile's current height; e.g. 10 units away at speed 20
            // gives 0.5 s.
            float delaytime = -1f;
            if (atomAttack.idx != -1)
            {
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(atomAttack.idx);
                v3.Set(node.GetWorldPos().x, transform.position.y, node.GetWorldPos().y);
                delaytime = Vector3.Distance(v3, transform.position) / moveSpeed;
            }
            lstDelayTime.Add(delaytime);
        }
    }

    private void UpdateNextDeltaTimeStamp()
    {
        if (iCheckIndex < lstDelayTime.Count-1)
        {
            ++iCheckIndex;
            // Adds the start delay, so with delay 0.2 the 0.5 s entry falls due 0.7 s after
            // DoPlay, and a -1 entry is due as soon as it is reached. At the last index nothing
            // changes.
            curDeltaTime = lstDelayTime[iCheckIndex]+delayStarttime;
        }
    }


    /// <summary>
    /// Checks at most one entry per frame. A -1 entry fires no hit, but the index still advances
    /// past it. The finish callback and destroy happen once the last entry has been checked.
    /// </summary>
    private void Update()
    {
        if (bFinished) return;
        if ((Time.time - startTimeStamp) >= curDeltaTime)
        {
            if (lstDelayTime[iCheckIndex] != -1f)
            {
                OnHitTargetCallback();
            }
            if (iCheckIndex >= lstDelayTime.Count-1)
            {
                bFinished = true;
                OnFinishedCallback();
                Destroy(this.gameObject);
            }
            UpdateNextDeltaTimeStamp();
        }
    }

    private IEnumerator WaitforExecuteFinished( float delay)
    {
        yield return new WaitForSeconds(delay);
        OnFinishedCallback();
        Destroy(this.gameObject);
    }
}
