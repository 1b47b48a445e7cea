/*
 * Open shows the settings window using the COMMON show effect.
 */
using UnityEngine;

public class OpenSettingWindow : MonoBehaviour {
	public void Open() {
		SettingWindow.GetWindow().ShowWindow(WindowShowEffect.COMMON);
	}
}
