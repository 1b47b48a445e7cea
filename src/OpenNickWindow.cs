/*
 * Awake wires the button so each click opens NickNameWindow.
 */
using Guide;
using UnityEngine;

public class OpenNickWindow : MonoBehaviour {
	public UIButton nick_name_btn;
	public void Awake()
	{
		EventDelegate.Set(nick_name_btn.onClick,delegate(){
			NickNameWindow.Open();
		});
	}
}
