/*
 * A Google sign-in prompt that sets its localized texts and removes itself once Google Play
 * reports a connected state; at startup this also needs a stored player id. Its button asks
 * GameCenter to authenticate with Google.
 */
using UnityEngine;
using I2.Loc;
public class UIGoogleSignIN : MonoBehaviour {
    public GameObject btnSignIn;
    public UILabel labTip;
    public UILabel labSign;
    void Awake() {
        labSign.text = ScriptLocalization.Get("AccountLink/Signin");
        labTip.text = ScriptLocalization.Get("AccountLink/AndroidSignInTip");
        string player_id = PlayerPrefs.GetString("google_player_id:");
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED && !string.IsNullOrEmpty(player_id)) //the user has bind google inc. ID.
        {
            Destroy(this.gameObject); 
        }
    }
	// Use this for initialization
	void Start () {
        UIEventListener.Get(btnSignIn).onClick += (UnityEngine.GameObject sender) => {       
                Singleton<GameCenter>.Instance.Authenticate_Google();         
        };
                
    }

	// Update is called once per frame
	void Update () {
        // Checked every frame, so the prompt disappears as soon as authentication connects.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
            Destroy(this.gameObject); 
        }
        
    }

}
