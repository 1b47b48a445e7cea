/*
 * Opens an external web page when this object is clicked, and sets its label text after logging
 * the device's system language.
 */
using UnityEngine;

public class FeedbackHandler : MonoBehaviour 
{
	public UILabel labName;
	
	void Start () {
		UIEventListener.Get(this.gameObject).onClick += delegate (GameObject sender) {
			
			Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
		};

		
		var lang = Application.systemLanguage.ToString ();
		Debug.Log(lang);

		if(lang == "Chinese")
		{
			labName.text = "Contact Us";
		}
		else
		{
			labName.text = "Contact Us";
		}
		
	}
}
