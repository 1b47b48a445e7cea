/*
 * Provides building update and menu handlers for recruit that do nothing; the menu handler always
 * returns false.
 */
using UnityEngine;
using Construction;

namespace RecruitSystem
{
	public static class RecruitPanel
	{
        public static void BuildingUpdateHandler(int hole_id, bool selected, ProgressPanel progress, MenuPanel menu)
        {
        }

        public static bool BuildingMenuHandler(int hole_id, bool selected, ProgressPanel progress, MenuPanel menu)
        {
            return false;
        }

	}
}
