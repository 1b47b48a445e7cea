/*
 * Shows one social link row whose icon, text key and URL are chosen by socialType.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailSocialItem : MonoBehaviour {

    public enum SocialType{
        HOT,
        FB,
        twitter,
        youtube
    }

    public SocialType socialType;

    public UITexture textureIcon;
    public UILabel labContent;
    public UILabel labBtn;
    public UIButton btnGO;
    
    /// <summary>
    /// These three lists are indexed by the SocialType value, so their order must match the enum's
    /// order.
    /// </summary>
    private List<string> icons = new List<string>(){"hot","FB","twitter","youtube"};
    private List<string> contens = new List<string>(){"Mail/Social/hot","Mail/Social/fb","Mail/Social/twitter","Mail/Social/youtube"};
    private List<string> urls = new List<string>(){"http://hot.example/","https://www.facebook.com/HonorOfThrone","https://twitter.com/honorofthrone","https://www.youtube.com/channel/UCUM2yyZCXioqnqQuImg8VWg"};

	// Use this for initialization
	void Start () {
        labBtn.text = I2.Loc.ScriptLocalization.Get("Mail/News/Go");
        // socialType must be set before Start runs; MailWindow sets it right after creating each
        // row.
        labContent.text = I2.Loc.ScriptLocalization.Get(contens[(int)socialType]);
        textureIcon.mainTexture = Resources.Load(PathConst.ResMailIconRoot+icons[(int)socialType]) as Texture;

        EventDelegate.Add(btnGO.onClick,delegate () {
            string url = urls[(int)socialType];
            if(url.Length > 0)
                Application.OpenURL(url);
        });
	}
}
