using UnityEngine;

/// <summary>
/// Shows one army's soldier model inside a dialog: a camera of its own draws the model layer into
/// the screen rectangle between two corner objects of the dialog.
/// </summary>
public class ModelCamera : MonoBehaviour
{
    static ModelCamera _instance;

    Camera _camera;
    GameObject _model;

    public static ModelCamera Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ModelCamera");
                _instance = go.AddComponent<ModelCamera>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _camera = gameObject.AddComponent<Camera>();
        _camera.cullingMask = 1 << LayerMask.NameToLayer("ModelLayer");
        _camera.depth = 10;
        _camera.clearFlags = CameraClearFlags.Depth;
        transform.position = new Vector3(0f, 1000f, -4f);
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void ChangeSoliderModel(int armyID, CampBelongType camp, int areaSwap = 0)
    {
        DeleteModel();
        _model = UnitFactory.Instance().Create(armyID, "model_" + armyID, camp, areaSwap);
        _model.transform.parent = transform;
        _model.transform.localPosition = new Vector3(0f, -0.5f, 4f);
        _model.transform.localRotation = Quaternion.AngleAxis(150f, Vector3.up);
        NGUITools.SetLayer(_model, LayerMask.NameToLayer("ModelLayer"));
    }

    /// <summary>
    /// Fits the view between the dialog's top-left and bottom-right corner objects.
    /// </summary>
    public void ChangeViewTransform(Transform lt, Transform rb)
    {
        Camera ui = NGUITools.FindCameraForLayer(lt.gameObject.layer);
        if (ui == null)
            return;
        Vector3 a = ui.WorldToScreenPoint(lt.position);
        Vector3 b = ui.WorldToScreenPoint(rb.position);
        _camera.pixelRect = new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(a.y - b.y));
    }

    public void DeleteModel()
    {
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }
    }
}
