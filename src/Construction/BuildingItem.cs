using UnityEngine;

namespace Construction
{
    /// <summary>
    /// One building type in the build list: name, icon and how many more may be built; a click
    /// starts placing one.
    /// </summary>
    public class BuildingItem : MonoBehaviour
    {
        public int building_type;
        public UILabel name_label;
        public UILabel count_label;
        public UITexture icon;

        public void SetContent(int type)
        {
            building_type = type;
            name_label.text = BuildingConfig.GetBuildingName(type);
            icon.mainTexture = Resources.Load<Texture>(PathConst.ResBuildingIconRoot + BuildingConfig.GetTypeIcon(type));
            int ava_count = 0;
            BuildingUtil.ConstructAmountAvaliable(type, ref ava_count);
            count_label.text = ava_count.ToString();
        }

        void OnClick()
        {
            int type = building_type;
            BuildingConstruct.ConstructAvaliable(type, (int hole_id) =>
            {
                BuildingHelp.Instance.IntendToBuild(type, hole_id);
            });
        }
    }
}
