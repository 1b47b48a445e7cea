/*
 * Shows and toggles the Google account link on a clickable label. A click asks GameCenter to
 * authenticate with Google when not bound, or clears the bound flag and disconnects when bound.
 * The label text is re-read from GameCenter's bound flag every frame, so it follows changes made
 * elsewhere.
 */
using UnityEngine;
using I2.Loc;
public class GoogleSignInHandler : MonoBehaviour {
    bool isConnected = false;
    public UILabel labText;
	// Use this for initialization
	void Start () {
        isConnected = Singleton<GameCenter>.Instance.isBinded;
        UIEventListener.Get(this.gameObject).onClick += (UnityEngine.GameObject sender) => {
            if(!isConnected)
            {
                Singleton<GameCenter>.Instance.Authenticate_Google();         
            }
            else
            {
                
                // The flag is cleared before disconnecting, so the next Update already shows the
                // disconnected text.
                Singleton<GameCenter>.Instance.isBinded = false;
                Singleton<GameCenter>.Instance.Disconnect_Google();
            }
        };
	}
	// Update is called once per frame
	void Update () {
        SetLabelName();
	}
    public void SetLabelName()
    {
        isConnected = Singleton<GameCenter>.Instance.isBinded;
        if(isConnected)
        {
            labText.text = ScriptLocalization.Get("AccountLink/Connected");
        }
        else
        {
            labText.text = ScriptLocalization.Get("AccountLink/Disconnected");
        }
    }
    void OnDestroy()
    {
    }
}
