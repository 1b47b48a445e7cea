/*
 * Drives the pre-war march button. Start wires the click, fetches the confirm, warning and
 * BuyResWindow dialogs and hides each one, and shows the level-based attack cost in red when the
 * player's gold falls short. A click is ignored while the marching mask is active. Otherwise it
 * counts the ready troops in the PreWarWindow, rejects zero, and asks for confirmation below six
 * before calling RequestMarch, which gathers ready mercenary ids, own-force ids and the
 * reinforcement into a battle_force. SendMarchToBattlefield hands the forces, the reinforcement
 * instance and its template id to MarchEvent subscribers, then closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class March : MonoBehaviour {

    /// <summary>
    /// Subscribers receive the troop list, the reinforcement instance id, its template id (-1 when
    /// the reinforcement is not ready) and the battle id.
    /// </summary>
    public delegate void MarchHandler(List<FightForce> fightForces, int instance, int template, long battle_id);

    public MarchHandler MarchEvent;

    public UIButton marchBtn;
    public PreWarWindow prewarWindow;
    public GameObject marchingMask;
    public UILabel marchCost;
    ConfirmWindow confirmWindow;
    WarningWindow warningWindow;
    BuyResWindow buyResWindow;

    void Start()
    {
        EventDelegate.Add(marchBtn.onClick, MarchClick);
        confirmWindow = ConfirmWindow.GetDialog();
        confirmWindow.gameObject.SetActive(false);
        warningWindow = WarningWindow.GetDialog();
        warningWindow.gameObject.SetActive(false);
        buyResWindow = BuyResWindow.GetDialog();
        buyResWindow.gameObject.SetActive(false);
        // The cost is computed once here from the player's level and is not recomputed in this
        // class if gold changes later.
        int needCost = Level_Exp.GetAttackCost(DataManager.Instance().Player.Level);
        marchCost.text = needCost.ToString();
        // Gold equal to the cost counts as affordable; only a strictly larger cost turns the label
        // red.
        if (needCost > DataManager.Instance().Player.Gold)
        {
            marchCost.color = Color.red;
        }
        else
        {
            marchCost.color = Color.white;
        }
    }

    public void MarchClick()
    {
        if (!marchingMask.activeSelf)
        {
            List<FightForce> force = prewarWindow.FightForces;
            int cnt = 0;
            for (int i = 0; i < force.Count; i++)
            {
                if (force[i].isReady)
                    cnt++;
            }
            if (cnt <= 0)
            {
                TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Prewar/ChosseAtLeastOneTroop"));

                return;
            }

            if (cnt < 6) // 出战兵志小于6则提示
            {
                // RequestMarch runs only when the player answers yes; a refusal leaves the
                // selection untouched.
                ConfirmWindow.GetDialog().ShowDialog(true, I2.Loc.ScriptLocalization.Get("Prewar/Attack"), I2.Loc.ScriptLocalization.Get("Prewar/LowTroopsNumber"), (yes) =>
                   {
                       if (yes)
                       {
                           RequestMarch(false);
                       }
                   });
            }
            else
            {
                RequestMarch(false);
            }
        }
    }

    public void SendMarchToBattlefield(long battle_id)
    { 
        List<FightForce> force = prewarWindow.FightForces;

        Reinforcement reinforcement = FindObjectOfType<Reinforcement>();
        // The instance id is passed even when the reinforcement is not ready; only the template id
        // falls back to -1.
        int instance_id = reinforcement.item.Reinforcement_id;
        string tem_id = "-1";

        if (MarchEvent != null)
        {
            // The template id is read from the Reinforcemennt_Instance row keyed by the instance
            // id as a string, then parsed to int when the event fires.
            if (reinforcement.item.IsReady)
                tem_id = GameConfig.GeneralConfig[ConfigTableName.Reinforcemennt_Instance][instance_id.ToString()][Reinforcemennt_Instance.Template_id];
            else
                tem_id = "-1";
            MarchEvent(force, instance_id, int.Parse(tem_id), battle_id);
        }
        // The window is hidden whether or not MarchEvent has any subscriber.
        prewarWindow.HideWindow();
    }

    public void RequestMarch(bool spentDiamond)
    {
        // Ready items are split by isMercenary: mercenaries add mercenary_id, own troops add
        // ownForce_id, and unready items are skipped.
        battle_force force = new battle_force();
        force.Mercenaries = new List<int>();
        force.Own_forces = new List<int>();
        int instance_id = FindObjectOfType<Reinforcement>().item.Reinforcement_id;
        if (FindObjectOfType<Reinforcement>().item.IsReady)
            force.Reinforcement = instance_id;
        else
            force.Reinforcement = -1;
        List<FightForce> fightforce = prewarWindow.FightForces;
        int cnt = 0;
        foreach (FightForce item in fightforce)
        {
            if (item.isReady)
            {
                cnt++;
                if (item.isMercenary)
                    force.Mercenaries.Add(item.mercenary_id);
                else
                    force.Own_forces.Add(item.ownForce_id);
            }
        }
        Planet.WorldIslandData landData = prewarWindow.landData;
    }

    public void OnDisable()
    {
        // Clearing every subscriber on disable means listeners have to subscribe again after the
        // component is re-enabled.
        MarchEvent = null;
    }
}
