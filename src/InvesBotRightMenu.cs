/*
 * Bottom-right panel of the investigation screen, with the gold cost of attacking and the start
 * and back actions. On UI init, registered at high priority, it reads the attack cost for the
 * player's level, shows it tinted when gold is short, then AdjustPos lays out the start text and
 * centres the gold icon and number. DoBattleStart turns off TouchManager collider events and asks
 * WorldAttack to attack the island. OnDestroy turns those collider events back on.
 */
using UnityEngine;
using PlaneHexMap;
using Thrift;
using Thrift.Async;
/// <summary>
/// battle ui botom right menu
/// </summary>
public class InvesBotRightMenu : MonoBehaviour
{   
    public UILabel LabelGoldNumber;
    public Transform _transStartText;
    public Transform _transGold;
    public Transform _transGoldNumText;
    public Transform _transAnchor0;
    public Transform _transAnchor1;
    /// <summary>
    /// Zero means no cost, which makes AdjustPos hide the cost row.
    /// </summary>
    int _costNumber = 0;

    /// <summary>
    /// when battle init begin. 
    /// </summary>
    private void Awake()
    {
        EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, BattleEventID.UI_INIT_START, this.GetHashCode(), OnUIInitStartEvent, ListenerPriority.Priority_Hight);
    }

    private void OnDestroy()
    {
        if(TouchManager.Instance != null)
            TouchManager.Instance.alsoGetColliderEvent = true;
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }

    [ContextMenu("TestAdjustPos")]
    public void TestAdjustPos()
    {
        AdjustPos();
    }

    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {

        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.UI_INIT_START)
        {
            return;
        }
        if (!IBtInitializer.IsInvesigation())
        {
            return;
        }

        // The label is written only for a positive cost; with zero it keeps its old text, but the
        // row is hidden.
        _costNumber = Level_Exp.GetAttackCost(DataManager.Instance().Player.Level);
        if (_costNumber > 0)
        {
            if (DataManager.Instance().Player.Gold < _costNumber)
            {
                // When gold is below the cost, the number is wrapped in an NGUI colour tag, and
                // [-] closes the tag.
                LabelGoldNumber.text = "[fe554d]" + _costNumber.ToString() + "[-]";
            }
            else
            {
                LabelGoldNumber.text = _costNumber.ToString();
            }
        }
        
        AdjustPos();
    }

    private void AdjustPos()
    {
        // With no cost, anchor 1 is hidden and the start text moves to its height. With a cost,
        // the start text uses anchor 0's height and the cost row is shown.
        if (_costNumber == 0)
        {
            _transAnchor1.gameObject.SetActive(false);
            _transStartText.localPosition = new Vector3(0, _transAnchor1.transform.localPosition.y, 0);
        }
        else
        {
            _transAnchor1.gameObject.SetActive(true);
            _transStartText.localPosition = new Vector3(0, _transAnchor0.transform.localPosition.y, 0);

            UIWidget transGold = _transGold.GetComponent<UIWidget>();
            UIWidget transGoldNumText = _transGoldNumText.GetComponent<UIWidget>();

            Vector3 tempPos = Vector3.zero;
            // The icon and number are centred as a pair, e.g. widths 40 and 60 give a total of
            // 100, the icon centre at -30 and the number at -10, the icon's right edge.
            float totalWidth = transGold.width + transGoldNumText.width;
            tempPos.Set(-totalWidth * 0.5f + transGold.width * 0.5f, _transGold.transform.localPosition.y, 0);
            _transGold.localPosition = tempPos;

            tempPos.Set(_transGold.localPosition.x + transGold.width * 0.5f, _transGoldNumText.localPosition.y, 0);
            _transGoldNumText.localPosition = tempPos;
        }
    }







    public void DoBattleStart()
    {
        // Does nothing while WorldAttack reports a pending network request, so repeated taps send
        // no second attack.
        if (WorldAttack.IsWaittingNet())
        {
            return;
        }
        if (TouchManager.Instance != null)
        {
            // Set back to true in OnDestroy.
            TouchManager.Instance.alsoGetColliderEvent = false;
        }
        WorldAttack.DoAttackIsland(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Island_id);

        AudioManager.Play("ui_battle_start");
    }

    public void DoBackToWorld()
    {

        WorldSceneHandler.Run(false);
    }
}
