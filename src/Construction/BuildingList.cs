/*
 * Builds the city's build list: Awake routes each tab's click to OnClickTab and hides the panel,
 * and every ShowPanel or tab click rebuilds the grid from the building configs for curListType.
 * UpdateItems drops all old items, then clones item_template once for each non-castle building
 * type whose facility type matches the open tab and whose init_show is not 0. HidePanel sets
 * isShow false at once, even while the closing tween still plays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// The build list of the city: one tab per facility type, one item per building type of the
    /// open tab. It stays active; its panel opens and closes.
    /// </summary>
    public class BuildingList : MonoBehaviour
    {
        public static BuildingList Instance { get; private set; }

        public GameObject panel;
        public UIGrid grid;
        public BuildingItem item_template;
        public facility_type curListType = facility_type.Military;
        public bool isShow = false;

        void Awake()
        {
            Instance = this;
            // Passing true also finds tabs on inactive objects, so tabs hidden at start still get
            // the handler.
            foreach (MajorTabBtn tab in GetComponentsInChildren<MajorTabBtn>(true))
            {
                UIEventListener.Get(tab.gameObject).onClick = OnClickTab;
            }
            panel.SetActive(false);
        }

        void OnDestroy()
        {
            // Clears Instance only when it still points to this list, so a list that has already
            // replaced it keeps its reference.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void ShowPanel()
        {
            isShow = true;
            panel.SetActive(true);
            UpdateItems();
        }

        /// <summary>
        /// immediately closes at once; otherwise the panel shrinks away first.
        /// </summary>
        public void HidePanel(bool immediately)
        {
            isShow = false;
            // A panel that is not active in the hierarchy could not play the shrink tween, so it
            // is simply switched off.
            if (immediately || !panel.activeInHierarchy)
            {
                panel.SetActive(false);
                return;
            }
            TweenScale tween = TweenScale.Begin(panel, 0.15f, Vector3.zero);
            tween.from = Vector3.one;
            tween.SetOnFinished(() =>
            {
                panel.SetActive(false);
                // Restores full scale after the shrink, so the next ShowPanel opens at normal
                // size.
                panel.transform.localScale = Vector3.one;
            });
        }

        private void OnClickTab(GameObject tab)
        {
            curListType = tab.GetComponent<MajorTabBtn>().facilities_type;
            UpdateItems();
        }

        /// <summary>
        /// Lists every building type of the open tab that the city shows.
        /// </summary>
        private void UpdateItems()
        {
            while (grid.transform.childCount > 0)
            {
                Transform child = grid.transform.GetChild(0);
                // Destroy only takes effect at the end of the frame; without detaching first,
                // childCount would never drop and this loop would not end.
                child.parent = null;
                Destroy(child.gameObject);
            }
            List<int> types = BuildingConfig.BuildingTypesNotCastle();
            for (int i = 0; i < types.Count; i++)
            {
                GameConfigs.BuildingType config = GameConfigs.Config.Instance.Get<GameConfigs.BuildingType>(types[i]);
                if ((facility_type)config.facilities_type != curListType || config.init_show == 0)
                {
                    continue;
                }
                GameObject item = NGUITools.AddChild(grid.gameObject, item_template.gameObject);
                item.SetActive(true);
                item.name = "building_" + types[i];
                item.GetComponent<BuildingItem>().SetContent(types[i]);
            }
            // Lays out only the new items, because the old ones were already detached.
            grid.Reposition();
        }
    }
}
