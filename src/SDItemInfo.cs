/*
 * Shows the detail dialog for one research entry: a localized title with the level, a description,
 * a head image, an optional soldier model and a table of stat rows for the entry's current level.
 * The creator calls Init with the research type, level and camp. Awake has already run
 * SDUp.CreateItem, and Start then sets the model camera's view and wires the Back and Close
 * buttons. Both buttons remove the model first. They then step through DialogNode when one is
 * assigned, or fall back to the two delegate callbacks.
 */
using UnityEngine;

public class SDItemInfo : MonoBehaviour {

    public delegate void BtnBack();
    /// <summary>
    /// Back calls this only when DialogNode is null, so in that case it must be assigned before
    /// Back is clicked.
    /// </summary>
    public BtnBack OnBtnBackDel;

    public delegate void BtnClose();
    /// <summary>
    /// Close calls this only when DialogNode is null, under the same precondition as the Back
    /// callback.
    /// </summary>
    public BtnClose OnBtnCloseDel;

    public SDDialogNode DialogNode;
    public UIButton Back;
    public UIButton Close;
    public UILabel Title;
    public UILabel Level;
    public UILabel Title2;
    public UILabel Detail;
    public UITexture Head;
    public UITable Group1;
    public UITable Group2;
    public Transform lt;
    public Transform rb;
    public UILabel ZeroLv;

    /// <summary>
    /// Init sets this and type to its arguments, so they are hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public int level = 0;

    [HideInInspector]
    public int type = 0;

    void SetHeadName ( int researchType, CampBelongType campType ) {
        // Init gives object type 1 a soldier model, so the flat head texture is hidden for that
        // type and shown for every other type.
        var objType = Research.GetObjectType( researchType );
        NGUITools.SetActive( Head.gameObject , objType != 1 );

        SDListItem.SetHeadTexture(Head , researchType , campType);
    }

    public void Init( int type , int level, CampBelongType campType , int areaSwap = 0) {
        this.level = level;
        this.type = type;
        ZeroLv.text = I2.Loc.ScriptLocalization.Get("Science/ItemInfo/NotExplore");
        // The not-explored label is visible only at level 0, which is also when Init adds no stat
        // rows.
        NGUITools.SetActive(ZeroLv.gameObject, level == 0);

        // The format receives the localized research name as argument 0 and the numeric level as
        // argument 1.
        Title.text = string.Format(I2.Loc.ScriptLocalization.Get("Science/InfoTitleFormat"), I2.Loc.ScriptLocalization.Get(Research.GetName(type)), level);

        SetHeadName(type, campType);

        Title2.text = I2.Loc.ScriptLocalization.Get(Research.GetDesTitle(type));
        Detail.text = I2.Loc.ScriptLocalization.Get(Research.GetDes(type));

        //创建模型
        var objType = Research.GetObjectType(type);
        if (objType == 1)
        {
            // The army ID comes from the research's object ID, cast to a unit type, together with
            // the displayed level.
            int armyID = ArmyUtil.GetArmyID((CArmyType)Research.GetObjectID(type), level);
            ModelCamera.Instance.ChangeSoliderModel(armyID, campType, areaSwap);
        }

        if ( level > 0 ) {
            // This is the upgrade row for this type at the displayed level. Every branch except
            // type 4 reads its stats from it.
            var ID = Research_Upgrade.GetID(type, level);

            if ( objType == 1 ) {
                SDUp.AddItemArmyHP(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
                SDUp.AddItemArmyAttack(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
                SDUp.AddItemArmyAction(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
                SDUp.AddItemArmyVision(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
                SDUp.AddItemArmyAttackRange(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
                SDUp.AddItemArmyNeedGold(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
                SDUp.AddItemArmyRecruitTime(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
            } else if ( objType == 2 ) {
                SDUp.AddItemTrapDamage(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
            } else if (objType == 3) {
                SDUp.AddItemTactics(Group1.gameObject, SDUp.prefabGroupItem, ID, false);
            } else if (objType == 4) {
                var m_type = Research.GetObjectID(type);
                // Type 4 reads the upgrade row of the research named by its object ID. It uses the
                // level ScienceSys currently holds for this type, not the level argument.
                var m_level = ScienceSys.Instance().Level(type);
                var m_Id = Research_Upgrade.GetID(m_type, m_level);
                SDUp.AddItemArmyAnger(Group1.gameObject, SDUp.prefabGroupItem, m_Id, false);
                SDUp.AddItemArmyBuffer(Group1.gameObject, SDUp.prefabGroupItem, m_Id, false);
            }else if( objType == 5 ) {
                SDUp.AddItemAuto (Group1.gameObject, SDUp.prefabGroupItem, ID, false);
            }
            // Asks the table to lay out the newly added rows on its next update.
            Group1.repositionNow = true;
        }
    }

    void Awake() {
        // Prepares SDUp's shared item state when this component awakes. Init later builds its stat
        // rows from SDUp.prefabGroupItem.
        SDUp.CreateItem();
    }

    // Use this for initialization
    void Start() {
        ModelCamera.Instance.ChangeViewTransform(lt, rb);

        Event();
    }

    /// <summary>
    /// Both handlers delete the model before navigating. With a DialogNode, Back calls GoPre and
    /// Close calls CloseAll. Being virtual, this wiring can be overridden in a subclass.
    /// </summary>
    protected virtual void Event() {
        EventDelegate.Add(Back.onClick, delegate () {
            ModelCamera.Instance.DeleteModel();
            if ( DialogNode != null ) {
                DialogNode.GoPre();
            } else {
                OnBtnBackDel();
            }
        });

        EventDelegate.Add(Close.onClick, delegate () {
            ModelCamera.Instance.DeleteModel();
            if ( DialogNode != null ) {
                DialogNode.CloseAll();
            } else {
                OnBtnCloseDel();
            }
        });
    }

    void OnDestroy() {
    }
}
