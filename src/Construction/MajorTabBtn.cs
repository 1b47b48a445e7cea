/*
 * Tags a tab button with the facility type it stands for, Support by default.
 */
using UnityEngine;

namespace Construction{
	public class MajorTabBtn : MonoBehaviour {

		public facility_type facilities_type = facility_type.Support;
	}
}
