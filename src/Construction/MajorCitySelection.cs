/*
 * Behaviour component with no fields or methods.
 */
using UnityEngine;

namespace Construction
{
	public class MajorCitySelection : MonoBehaviour {
	}
}
