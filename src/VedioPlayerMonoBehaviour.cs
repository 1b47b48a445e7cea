using UnityEngine;

public class VedioPlayerMonoBehaviour : MonoBehaviour {
	
	public void SetVedioPlayer(VedioPlayer player)
	{
		_player = player;
	}

// Update is called once per frame
	void Update () {
		// Any left mouse release or touch ends marks the bound player as skipped.
		if (Input.GetMouseButtonUp(0) && _player != null)
		{
			_player.Skipped();
		}
	}

	private VedioPlayer _player;
}
