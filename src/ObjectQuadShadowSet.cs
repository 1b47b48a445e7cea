using UnityEngine;

/// <summary>
/// The shadow quad under a building model: it takes its sprite from the shared shadow atlas
/// (ObjectQuadShadowFactory) by name.
/// </summary>
public class ObjectQuadShadowSet : MonoBehaviour
{
	public string shadowName;

	void Start()
	{
		ObjectQuadShadowFactory factory = ObjectQuadShadowFactory.Instance;
		if (!factory.ContainsShadow(shadowName))
		{
			return;
		}
		MeshFilter filter = GetComponent<MeshFilter>();
		filter.mesh.uv = factory.ConvertShadowUV(shadowName, filter.mesh.uv);
		GetComponent<Renderer>().sharedMaterial = factory.mat;
	}
}
