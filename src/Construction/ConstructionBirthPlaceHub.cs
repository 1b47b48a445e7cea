/*
 * Keeps spawn-point models under one parent, keyed by hex coordinate. InstantiateBirthPlace
 * destroys every existing child of the hub, then adds one model per given coordinate at local
 * height 0.
 */
using UnityEngine;

using System.Collections.Generic;

using HoneyComb;

namespace Construction {
	public class ConstructionBirthPlaceHub : SingletonMonoBehaviour<ConstructionBirthPlaceHub>
	{
		public Transform birth_place_hub;

		public Dictionary<Vector2i, GameObject> birth_place = new Dictionary<Vector2i, GameObject>();

		public void InstantiateBirthPlace(List<Vector2i> birth_places)
		{
			ClearBirthplaceModels();
			for (int i = 0; i < birth_places.Count; ++i)
			{
				GameObject place_model = ConstructionFactory.Instance.CreateBirthplaceModel(birth_places[i]);
				place_model.transform.parent = birth_place_hub;
				place_model.transform.SetLocalPositionY(0f);
				// A coordinate listed twice keeps only the later model in the dictionary.
				birth_place[birth_places[i]] = place_model;
			}
		}

		public void ClearBirthplaceModels()
		{
			birth_place.Clear();
			while (birth_place_hub.childCount > 0)
			{
				NGUITools.DestroyImmediate(birth_place_hub.GetChild(0).gameObject);
			}
		}
	}
}
