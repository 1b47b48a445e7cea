/*
 * Guide handlers for the world-battle map. One points an arrow at the island whose ID is in the
 * guide's Param1 and passes the guided tap to that island. The other handles the attack click for
 * islands whose template lies in a fixed level range.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Guide
{
    public class GuideWorldBattleSelect : Guide3DHandler
    {

        protected GameObject objectIsland;
        protected BoxCollider colliderIsland;


        public GuideWorldBattleSelect(GuideEnum ID)
            : base((uint)ID)
        {
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            GameObject objRecv = gameObject;
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            // Param1 must be a numeric island ID; it is mapped to a planet index that both the
            // camera focus and the arrow position use.
            int _islandID = int.Parse(guide.Param1);
            int _nIndex = World_Map_Template.GetPlanetID(_islandID);
            TouchesHandler.SceneInstance.FocusIsland(_nIndex, 0.5F, null);
            Vector3 vPos = WorldPlanetUtil.Instance().getIndexPosition(_nIndex);

            // Moves the point 1.2 units farther from the origin along the island's direction; for
            // example, (0, 10, 0) becomes (0, 11.2, 0). This object's up axis is then set to that
            // same direction.
            vPos = vPos.normalized * (vPos.magnitude + 1.2F);

            SetArrowPos(vPos);
            objRecv.transform.up = vPos.normalized;
        }

        public override GameObject FindGameObject()
        {
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            int _islandID = int.Parse(guide.Param1);
            objectIsland = WorldPlanetUtil.Instance().GetIslandByID(_islandID);

            if (objectIsland == null)
            {
                return null;
            }

            colliderIsland = objectIsland.GetComponent<BoxCollider>();
            // The island's collider stays off until OnClick turns it back on, so FindGameObject
            // must run before OnClick.
            colliderIsland.enabled = false;


            GameObject _objPack = GameObject.Instantiate(prefabArrowFollow) as GameObject;
            _objPack.name = guide.Name;

            return _objPack;
        }
        public override bool OnClick(GameObject go)
        {
            base.OnClick(go);
            colliderIsland.enabled = true;
            objectIsland.GetComponentInChildren<NavIsland>().OnGuideClickIsland();
            return true;
        }
    }



    public class GuideWorldBattleAttack : Guide2DHandler
    {
        public GuideWorldBattleAttack(GuideEnum ID)
            : base((uint)ID)
        {

        }


        public override bool OnClick(GameObject go)
        {
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            int _targetArmyID = int.Parse(guide.Param1);
            Planet.WorldIslandData islandData = DataManager.Instance().worldIslands[_targetArmyID];
            int _templateID = (int)islandData.data.Level_player_id;

            // Only templates from PLAYER_LV_2001 to PLAYER_LV_2005 inclusive return true; both
            // branches call the base OnClick.
            if (_templateID >= Level_Static.PLAYER_LV_2001 && _templateID <= Level_Static.PLAYER_LV_2005)
            {
                List<int> _ownArmys = Level_Extension.GetArmys(_templateID);
                battle_force _battleForce = new battle_force();
                _battleForce.Own_forces = _ownArmys;
                _battleForce.Mercenaries = new List<int>();
                _battleForce.Reinforcement = -1;
                base.OnClick(go);
                return true;
            }
            else
            {
                base.OnClick(go);
                return false;
            }
        }
    }
}
