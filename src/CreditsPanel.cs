/*
 * Scrolls the localized credits text up the screen over the ending music. It then fades the panel
 * out, destroys it and switches back to the city scene music. ShowCredits loads the prefab under
 * the UI camera's root when no panel is registered, and Awake registers the instance in _ins. A
 * click on the panel ends it at once.
 */
using UnityEngine;
using I2.Loc;

public class CreditsPanel : MonoBehaviour
{
    public UILabel labelText;
    bool _bFinished;
    public float speed = 85.0f;

    private static CreditsPanel _ins = null;

    /// <summary>
    /// Half the screen height. The label starts at y = -_tem and counts as finished once its y
    /// minus its height reaches _tem.
    /// </summary>
    private float _tem;

    void Awake()
    {
        _ins = this;
        _bFinished = false;
    }

    void OnDestory()
    {
        _ins = null;
    }

    public static void ShowCredits()
    {
        if (_ins == null)
        {
            Asset.Load(PathConst.ResUIRoot + "MajorCity/CreditsPanel.prefab", (o) =>
            {
                Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
                GameObject go = NGUITools.AddChild(NGUITools.GetRoot(uiCamera.gameObject), o as GameObject);
                _ins = go.GetComponent<CreditsPanel>();
            });
        }
    }

    void Start()
    {
        _tem = NGUITools.screenSize.y * 0.5f;

        AudioManager.PlaySceneMusic("bgm_ending", true);

        labelText.transform.localPosition = new Vector3(0.0f, -this._tem, 0f);

        labelText.text = ScriptLocalization.Get("Credits/Credits");

        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject x) { OnFinished(); };
    }

    [ContextMenu("Test")]
    public void Test()
    {
        _bFinished = false;
        labelText.transform.localPosition = new Vector3(0.0f, -this._tem, 0f);
    }

    void LateUpdate()
    {

        if (!_bFinished)
        {


            Vector3 postion = Vector3.zero;
            // At speed 85 and a 60 fps frame, the label rises about 1.4 units per frame.
            float speed_end = this.labelText.transform.localPosition.y + Time.smoothDeltaTime * speed;

            postion.Set(0f, speed_end, 0f);

            this.labelText.transform.localPosition = postion;

            //强制刷新
            labelText.UpdateNGUIText();
            labelText.UpdateTransform(0);
            if (this.IsFinished())
            {
                this._bFinished = true;
                TweenAlpha tw = gameObject.GetComponent<TweenAlpha>();
                tw.ResetToBeginning();
                tw.from = 1f;
                tw.to = 0f;
                tw.duration = 0.3f;
                tw.SetOnFinished(new EventDelegate(OnFinished));
                tw.PlayForward();
            }
        }
    }

    private bool IsFinished()
    {
        // Example: on a 720-high screen _tem is 360, so a label 2000 high is done when its y
        // reaches 2360.
        return this.labelText.transform.localPosition.y - this.labelText.height >= this._tem;
    }

    void OnFinished()
    {
        Destroy(gameObject);
        AudioManager.PlaySceneMusic(MajorCitySceneHandler.sceneName, false);
    }

}
