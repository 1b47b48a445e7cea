using UnityEngine;

/// <summary>
/// Marks the UI object that island popups (detail, summary, operation) are spawned under.
/// </summary>
public class NavigationRoot : MonoBehaviour
{
	public static GameObject root;

	void Awake()
	{
		root = gameObject;
	}

	void OnDestroy()
	{
		if (root == gameObject)
		{
			root = null;
		}
	}
}
