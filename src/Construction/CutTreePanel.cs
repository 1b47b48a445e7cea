/*
 * Cut button handler: clears the city selection, then asks BlockManager to reap the
 * ConstructionModel found among this object's parents.
 */
using HoneyComb;
using UnityEngine;

namespace Construction
{
	public class CutTreePanel : MonoBehaviour
	{
		public Vector2i pos;
		public UILabel cost;
		public BaseButton cut;
		void Awake()
		{
			EventDelegate.Set(cut.onClick,delegate() {
				CutDown();
			});
		}

		public void CutDown()
		{
			NewMajorCity.Instance.SelectedModel = null;
			ConstructionModel model = NGUITools.FindInParents<ConstructionModel>(gameObject);
			BlockManager.Instance.Reap(model.InstanceId);
		}
	}
}
