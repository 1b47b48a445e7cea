/*
 * Drives the world camera around a planet from finger gestures: drags rotate it about the target,
 * pinches move it along its forward axis, and focus requests swing it toward a planet cell. The
 * gesture handlers only set state: the rotate, zoom and focus modes, the live drag and the ideal
 * zoom. Update then advances one animation per frame, since each step returns early unless
 * m_CameraControl reports its kind. After moving, the steps call UpdateCameraRotation to keep the
 * camera upright on the sphere. Two context-menu commands write the explore list to JSON config
 * files.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Unity adds both recognizers along with this component; Start still disables it if either is
/// absent.
/// </summary>
[RequireComponent(typeof(DragRecognizer))]
[RequireComponent(typeof(PinchRecognizer))]
public class TouchesHandler : MonoBehaviour 
{
    #region Singleton
    /// <summary>
    /// Cached instance; the getter searches the scene on first use and again after OnDestroy clears
    /// it.
    /// </summary>
    private static TouchesHandler sceneInstance;
    /// <summary>
    /// Set by UpdateZoom: false once the zoom is less than 2.5 units above m_ZoomMinAmount, true
    /// otherwise.
    /// </summary>
    public static bool enablePanel = true;

    public static TouchesHandler SceneInstance
    {
        get
        {
            if (sceneInstance == null)
            {
                sceneInstance = GameObject.FindObjectOfType(typeof(TouchesHandler)) as TouchesHandler;
            }
            return sceneInstance;
        }
    }

    private void OnDestroy()
    {
        sceneInstance = null;
    }
    #endregion

    public enum CameraControl
    {
        None,
        Zoom,
        Move,
        Focus,
    }

    /// <summary>
    /// Rotating follows a live drag, Band coasts after release, BandFoward and BandBack bounce back
    /// from a blocked region, End is idle.
    /// </summary>
    public enum RotateMode
    {
        Rotating,
        Band, 
        BandFoward,
        BandBack,
        End,
    }

    /// <summary>
    /// Zoomming eases the distance toward the ideal amount; RotateFoward and RotateBack tilt the
    /// camera and back when a pinch pushes against the maximum; End is idle.
    /// </summary>
    public enum ZoomMode
    {
        Zoomming,
        RotateFoward,
        RotateBack,
        End,
    }

    public enum FocusMode
    {
        Focusing,
        End,
    }

    public float m_RotateBandSmoothSpeed = 4.0f;
    public float m_RotateBandFowardSmoothSpeed = 20.0f;
    public float m_RotateBandBackSmoothSpeed = 20.0f;
    public float m_RotateBandBackMoveMax = 10.0f;
    public float m_RotateBandFowardMoveMax = 40.0f;
    public RotateMode m_RotateMode = RotateMode.End;

    /// <summary>
    /// Axes for the eight swipe directions, rebuilt by UpdateRotationAxis from the touched surface
    /// point on each drag frame.
    /// </summary>
    protected Vector3 m_RotateAxisDirectionUp = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionRight = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionDown = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionLeft = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionUpperLeftDiagonal = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionUpperRightDiagonal = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionLowerLeftDiagonal = Vector3.zero;
    protected Vector3 m_RotateAxisDirectionLowerRightDiagonal = Vector3.zero;

    public ZoomMode m_ZoomMode = ZoomMode.End;
    public float m_ZoomSpeed = 5.0f;
    public float m_ZoomMaxAmount = 4.0f;
    public float m_ZoomSmoothSpeed = 4.0f;
    /// <summary>
    /// Degrees added to the camera pitch at the peak of the zoom tilt.
    /// </summary>
    public float m_ZoomRotateAmount = -15.0f;
    public float m_ZoomRotateSmoothSpeed = 10.0f;

    public FocusMode m_FocusMode = FocusMode.End;
    public Vector3 m_FocusOrginal = Vector3.zero;
    public Vector3 m_FocusDst = Vector3.zero;
    public float m_FocusSmoothSpeed = 4.5f;
    protected Vector3 m_FocusAix = Vector3.zero;
    /// <summary>
    /// Planet IDs written by SaveInitExplore and SaveWorldMapping; both replace the list with a
    /// copy that has duplicates removed.
    /// </summary>
    public List<int> mListExplores = new List<int>();


    /// <summary>
    /// Zoom wins over move and move over focus, so while a zoom runs UpdateDrag and UpdateFocus
    /// return early even when their own modes are not End.
    /// </summary>
    public CameraControl m_CameraControl
    {
        get
        {
            if (isInZooming())
            {
                return CameraControl.Zoom;
            }
            if (isInDragging())
            {
                return CameraControl.Move;
            }
            if (isInFocusing())
            {
                return CameraControl.Focus;
            }
            return CameraControl.None;
        }
    }

    public Transform camTrans;
    public Transform target;
    /// <summary>
    /// Pitch about the camera's local X axis, measured in SetDefaults and reapplied by every
    /// UpdateCameraRotation.
    /// </summary>
    private float camXAixAngle;

    #region Rotate Var
    /// <summary>
    /// Screen delta of the drag in the latest frame; after release it decays toward zero and serves
    /// as the coast speed.
    /// </summary>
    public Vector2 m_RotateLastDeltaMove;
    /// <summary>
    /// Delta saved when a bounce starts; BandBack eases toward it, so the rebound regains the speed
    /// at which the region edge was hit.
    /// </summary>
    protected Vector2 m_RotateLastDeltaMoveTmp;
    protected Vector2 m_RotateLastDeltaMoveDir;
    protected Vector2 m_RotateLastPosition;
    /// <summary>
    /// Axis RotateSphere turns about; picked from the eight direction axes by swipe direction and
    /// negated when BandFoward turns into BandBack.
    /// </summary>
    protected Vector3 m_RotationLastAxis;
    /// <summary>
    /// Live drag while the finger is down, null after release; m_FingerDrag reports which.
    /// </summary>
    protected DragGesture dragGesture;
    public FingerGestures.SwipeDirection m_RotateDirection;
    protected Vector3 m_RotateAxisDirection;

    public bool m_FingerDrag 
    {
        get { return dragGesture != null;}
    }
    #endregion

    #region Zoom Var
    public float m_ZoomMinAmount;
    float m_ZoomBeginValue;
    /// <summary>
    /// Target distance set by pinches and clamped to the zoom range; m_ZoomAmount eases toward it.
    /// </summary>
    protected float m_ZoomIdealAmount;
    public float m_ZoomAmount;
    /// <summary>
    /// Offset applied in the previous zoom frame; UpdateZoom subtracts it before adding the new
    /// amount, so each frame replaces the offset instead of adding to it.
    /// </summary>
    protected float m_ZoomAmountPre;

    protected float m_ZoomEulerAngleX;
    protected float m_ZoomEulerAngleCurX;
    protected float m_ZoomEulerAngleMaxX;

    public float ZoomIdealAmount
    {
        get{return m_ZoomIdealAmount;}
        set
        {
            m_ZoomIdealAmount = Mathf.Clamp(value, m_ZoomMinAmount, m_ZoomMaxAmount);
        }
    }
    /// <summary>
    /// Unlike UpdateZoom, this setter moves the camera by the full clamped amount from where it
    /// stands and leaves m_ZoomAmountPre unchanged.
    /// </summary>
    public float ZoomAmount
    {
        get { return m_ZoomAmount; }
        set
        {
            m_ZoomAmount = Mathf.Clamp(value, m_ZoomMinAmount, m_ZoomMaxAmount);
            camTrans.position = camTrans.position + m_ZoomAmount * camTrans.forward;
        }
    }

    /// <summary>
    /// 0 at the minimum and 1 at the maximum; for example min 0, max 4 and amount 1 give 0.25.
    /// </summary>
    public float ZoomPercent
    {
        get
        {
            return (m_ZoomAmount - m_ZoomMinAmount) / (m_ZoomMaxAmount - m_ZoomMinAmount);
        }
    }
    #endregion

    #region  Focus Var
    /// <summary>
    /// Total angle of the current focus swing and the part of it applied so far.
    /// </summary>
    public float m_FocusAngle;
    public float m_FocusAngleCur;

    #endregion
    /// <summary>
    /// Callback for the current focus; UpdateFocus calls it once with mFocusPlanetID when the swing
    /// finishes, then clears it.
    /// </summary>
    private OnVoidHandler<int> mCallbackCamFocus;
    private int mFocusPlanetID;
    private bool mFocusImmediate;

    #region Convient
    protected bool isInDragging()
    {
        return m_RotateMode != RotateMode.End;
    }

    protected bool isInZooming()
    {
        return m_ZoomMode != ZoomMode.End;
    }

    protected bool isInFocusing()
    {
        return m_FocusMode != FocusMode.End;
    }
    #endregion

    #region Init Euler Angle
    private float m_InitEulerAngleX;
    private float m_InitEulerAngleY;
    private float m_InitEulerAngleZ;
    #endregion

    public UIPanel opPanel;

    /// <summary>
    /// Disables the component if a recognizer is missing and falls back to the main camera. It then
    /// routes touches through TouchFilter and resets all modes.
    /// </summary>
    void Start()
    {
        PinchRecognizer pinchRecognizer = gameObject.GetComponent<PinchRecognizer>();
        if (!pinchRecognizer)
        {
            enabled = false;
        }

        DragRecognizer dragRecognizer = gameObject.GetComponent<DragRecognizer>();
        if (!dragRecognizer)
        {
            enabled = false;
        }

        if (camTrans == null)
        {
            camTrans = Camera.main.transform;
        }

        // Touches for which TouchFilter returns false, that is those over NGUI, are kept from the
        // gesture recognizers.
        FingerGestures.GlobalTouchFilter = TouchFilter;
        SetDefaults();
    }

    #region NGUI Touch Handle
    private void OnEnable()
    {
        UICamera.onClick += filterNGUIOnClick;
    }

    private void OnDisable()
    {
        UICamera.onClick -= filterNGUIOnClick;
    }

    /// <summary>
    /// Clicks outside the UI close the operation dialog, except while a guide runs and that dialog
    /// exists.
    /// </summary>
    public void filterNGUIOnClick(GameObject go)
    {
        if (!UICamera.isOverUI)
        {
            if (WorldPlanetUtil.OperDlg != null && Guide.GuideManager.Instance.IsInGuiding())
            {
                return;
            }
            CleanOperPanel();
        }
    }

    public bool TouchFilter(int fingerIndex, Vector2 position)
    {
        return !UICamera.isOverUI;
    }
    #endregion

    /// <summary>
    /// Resets all modes to End, then measures camXAixAngle. When it is 0, as on Start, the first
    /// UpdateCameraRotation makes the camera upright, and the pitch lost becomes the offset the
    /// second call applies. For example, a starting pitch of 30 that drops to 10 gives an offset of
    /// 20, so the camera keeps its pitch.
    /// </summary>
    public void SetDefaults()
    {
        m_RotateMode = RotateMode.End;
        m_ZoomMode = ZoomMode.End;
        m_FocusMode = FocusMode.End;

        //转换相机角度为0
        float lastX = camTrans.localEulerAngles.x;
        UpdateCameraRotation();
        float curX = camTrans.localEulerAngles.x;
        camXAixAngle = lastX - curX;
        UpdateCameraRotation();
    }

    /// <summary>
    /// Only one of these acts in a given frame, because each checks m_CameraControl first.
    /// </summary>
    void Update() 
    {
        UpdateDrag();
        UpdateZoom();
        UpdateFocus();
    }

    /// <summary>
    /// Sets the camera's up along its position from the world origin and its forward along world up
    /// projected onto the tangent plane. Cross(Cross(to, up), to) equals up minus to scaled by
    /// their dot product. It then pitches by camXAixAngle.
    /// </summary>
    private void UpdateCameraRotation()
    {
        Vector3 to = camTrans.position.normalized;
        Vector3 vertical = Vector3.Cross(to, Vector3.up);
        Vector3 dst = Vector3.Cross(vertical, to);
        camTrans.rotation = Quaternion.LookRotation(dst, to) * Quaternion.AngleAxis(camXAixAngle, Vector3.right);
    }

    private void UpdateZoom()
    {
        if (m_CameraControl != CameraControl.Zoom)
        {
            return;
        }

        // Scale runs from 1 at the minimum zoom to 2 at the maximum.
        NavigationFollowTarget.mScale = 1.0f + ZoomPercent;
       
        if (m_ZoomMode == ZoomMode.Zoomming)
        {
            // Stops within 0.1 of the ideal; at smooth speed 4 and 60 fps each frame closes about
            // a fifteenth of the remaining gap.
            if (Mathf.Abs(m_ZoomAmount - ZoomIdealAmount) < 0.1f)
            {
                m_ZoomMode = ZoomMode.End;
                return;
            }
            
            m_ZoomAmount = Mathf.Lerp(m_ZoomAmount, ZoomIdealAmount, Time.deltaTime * m_ZoomSmoothSpeed);
            m_ZoomAmount = Mathf.Clamp(m_ZoomAmount, m_ZoomMinAmount, m_ZoomMaxAmount);

			if ((m_ZoomAmount - m_ZoomMinAmount) < 2.5)  //控制距离的临界值，这里是为了层级距离生产
				enablePanel = false;
            else
                enablePanel = true;

            // Takes away last frame's offset along the current forward and applies the new one.
            Vector3 pos = camTrans.position - m_ZoomAmountPre * camTrans.forward;
			Vector3 campo = pos + m_ZoomAmount * camTrans.forward;
			camTrans.position = campo;
            m_ZoomAmountPre = m_ZoomAmount;
            UpdateCameraRotation();
        }
        else if (m_ZoomMode == ZoomMode.RotateFoward)
        {
            // Tilt phase: eases the pitch toward the peak, then hands over to RotateBack; the
            // camera is only made upright again when RotateBack ends.
            m_ZoomEulerAngleCurX = Mathf.Lerp(m_ZoomEulerAngleCurX, m_ZoomEulerAngleMaxX, Time.deltaTime * m_ZoomRotateSmoothSpeed);
            if (Mathf.Abs(m_ZoomEulerAngleCurX - m_ZoomEulerAngleMaxX) <= 0.1f)
            {
                m_ZoomEulerAngleCurX = m_ZoomEulerAngleMaxX;
                m_ZoomMode = ZoomMode.RotateBack;
                return;
            }
            // Writes the new pitch and keeps the current yaw and roll.
            camTrans.rotation = Quaternion.Euler(new Vector3(m_ZoomEulerAngleCurX, camTrans.localEulerAngles.y, camTrans.localEulerAngles.z));
        }
        else if (m_ZoomMode == ZoomMode.RotateBack)
        {
            m_ZoomEulerAngleCurX = Mathf.Lerp(m_ZoomEulerAngleCurX, m_ZoomEulerAngleX, Time.deltaTime * m_ZoomRotateSmoothSpeed);
            if (Mathf.Abs(m_ZoomEulerAngleCurX - m_ZoomEulerAngleX) <= 0.1f)
            {
                m_ZoomEulerAngleCurX = m_ZoomEulerAngleX;
                m_ZoomMode = ZoomMode.End;
                UpdateCameraRotation();
                return;
            }
            camTrans.rotation = Quaternion.Euler(new Vector3(m_ZoomEulerAngleCurX, camTrans.localEulerAngles.y, camTrans.localEulerAngles.z));
        }
    }

    /// <summary>
    /// While the finger is down, each frame reads the live gesture and rotates only if the touch
    /// ray hits the planet. Otherwise it plays the coast or the bounce.
    /// </summary>
    private void UpdateDrag()
    {
        if (m_CameraControl != CameraControl.Move)
        {
            return;
        }

        if (m_FingerDrag && m_RotateMode == RotateMode.Rotating)
        {
            if (UpdateRotateProperty())
            {
                RotateSphere(m_RotateLastDeltaMove);
            }
        }
        else
        {
            if (m_RotateMode == RotateMode.End)
            {
                return;
            }
            if (m_RotateMode == RotateMode.Band)
            {
                // Coast: the delta decays toward zero and the drag ends once its length is at most
                // 0.2.
                m_RotateLastDeltaMove = Vector2.Lerp(m_RotateLastDeltaMove, Vector2.zero, Time.deltaTime * m_RotateBandSmoothSpeed);

                if (Vector2.Distance(m_RotateLastDeltaMove, Vector2.zero) <= 0.2f)
                {
                    m_RotateMode = RotateMode.End;
                    return;
                }

                RotateSphere(m_RotateLastDeltaMove);
            }
            else if (m_RotateMode == RotateMode.BandFoward)
            {
				// BandFoward keeps moving the blocked way but decays quickly. Then it flips the
				// axis and starts BandBack from zero delta.
				m_RotateLastDeltaMove = Vector2.Lerp(m_RotateLastDeltaMove, Vector2.zero, Time.deltaTime * m_RotateBandFowardSmoothSpeed);
                if (Vector2.Distance(m_RotateLastDeltaMove, Vector2.zero) <= 0.2f)
                {
                    m_RotateLastDeltaMove = Vector2.zero;
                    m_RotateMode = RotateMode.BandBack;
                    m_RotationLastAxis = -m_RotationLastAxis;
                    return;
                }
                RotateSphere(m_RotateLastDeltaMove);
            }
            else if (m_RotateMode == RotateMode.BandBack)
            {
                // BandBack has no stop test here; RotateSphere ends it once the view centre is
                // back inside the rotate region.
                m_RotateLastDeltaMove = Vector2.Lerp(m_RotateLastDeltaMove, m_RotateLastDeltaMoveTmp, Time.deltaTime * m_RotateBandBackSmoothSpeed);
                RotateSphere(m_RotateLastDeltaMove);
            }

        }
        // Keeps the camera upright after any rotation step.
        UpdateCameraRotation();
    }

    /// <summary>
    /// Each frame undoes the previous partial swing and advances m_FocusAngleCur toward
    /// m_FocusAngle, then reapplies it. The camera therefore stays exactly m_FocusAngleCur from the
    /// focus start. For a 30 degree focus at speed 4.5 and 60 fps, the first frame reaches about
    /// 2.25.
    /// </summary>
    private void UpdateFocus()
    {
        if (m_CameraControl != CameraControl.Focus)
        {
            return;
        }
        if (m_FocusMode == FocusMode.Focusing)
        {
            camTrans.RotateAround(target.position, m_FocusAix, -m_FocusAngleCur);
            m_FocusAngleCur = Mathf.LerpAngle(m_FocusAngleCur, m_FocusAngle, Time.deltaTime * m_FocusSmoothSpeed);

            // An immediate focus jumps to the full angle in its first frame.
            if (mFocusImmediate)
            {
                m_FocusAngleCur = m_FocusAngle;
            }

            if (Mathf.Abs(m_FocusAngle - m_FocusAngleCur) < 0.1f)
            {
                m_FocusAngleCur = m_FocusAngle;
                camTrans.RotateAround(target.position, m_FocusAix, m_FocusAngleCur);
                m_FocusMode = FocusMode.End;
                // The mode is already End when the callback runs.
                if (mCallbackCamFocus != null)
                {
                    mCallbackCamFocus(mFocusPlanetID);
                    mCallbackCamFocus = null;
                }
                return;
            }
            else
            {
                camTrans.RotateAround(target.position, m_FocusAix, m_FocusAngleCur);
            }
        }
        UpdateCameraRotation();
    }

    #region Common Func
    /// <summary>
    /// Casts a ray through the screen point; on a planet hit it rebuilds the eight axes and picks
    /// the one for m_RotateDirection. On a miss it keeps the previous axis and returns false.
    /// </summary>
    protected bool UpdateRotationAxis(Vector2 screenPoint)
    {
        Vector3 orginal;
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        if (WorldPlanetUtil.Instance().rayHitPlanet(ray.origin,ray.direction, out orginal))
        {
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionUp, orginal, camTrans.up);
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionRight, orginal, camTrans.right);
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionDown, orginal, -camTrans.up);
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionLeft, orginal, -camTrans.right);

            Vector3 upperLeft = camTrans.up - camTrans.right;
            upperLeft.Normalize();
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionUpperLeftDiagonal, orginal, upperLeft);

            Vector3 upperRight = camTrans.up + camTrans.right;
            upperRight.Normalize();
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionUpperRightDiagonal, orginal, upperRight);

            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionLowerLeftDiagonal, orginal, -upperRight);
            UpdateRotationAxis_Imp(ref m_RotateAxisDirectionLowerRightDiagonal, orginal, -upperLeft);

            switch (m_RotateDirection)
            {
                case FingerGestures.SwipeDirection.Up:
                    m_RotationLastAxis = m_RotateAxisDirectionUp;
                    break;
                case FingerGestures.SwipeDirection.Right:
                    m_RotationLastAxis = m_RotateAxisDirectionRight;
                    break;
                case FingerGestures.SwipeDirection.Down:
                    m_RotationLastAxis = m_RotateAxisDirectionDown;
                    break;
                case FingerGestures.SwipeDirection.Left:
                    m_RotationLastAxis = m_RotateAxisDirectionLeft;
                    break;
                case FingerGestures.SwipeDirection.UpperLeftDiagonal:
                    m_RotationLastAxis = m_RotateAxisDirectionUpperLeftDiagonal;
                    break;
                case FingerGestures.SwipeDirection.UpperRightDiagonal:
                    m_RotationLastAxis = m_RotateAxisDirectionUpperRightDiagonal;
                    break;
                case FingerGestures.SwipeDirection.LowerLeftDiagonal:
                    m_RotationLastAxis = m_RotateAxisDirectionLowerLeftDiagonal;
                    break;
                case FingerGestures.SwipeDirection.LowerRightDiagonal:
                    m_RotationLastAxis = m_RotateAxisDirectionLowerRightDiagonal;
                    break;
            }

            return true;
        }
        return false;
    }

    protected bool UpdateRotateProperty()
    {
        // Copies position, delta and swipe direction from the live drag before the axis is chosen
        // from them.
        m_RotateLastDeltaMove = dragGesture.DeltaMove;
        m_RotateLastDeltaMoveDir = new Vector3(m_RotateLastDeltaMove.x, m_RotateLastDeltaMove.y);
        m_RotateLastDeltaMoveDir.Normalize();
        m_RotateLastPosition = dragGesture.Position;
        m_RotateDirection = FingerGestures.GetSwipeDirection(dragGesture.DeltaMove);
        return UpdateRotationAxis(m_RotateLastPosition);
    }

    protected void UpdateRotationAxis_Imp(ref Vector3 axis, Vector3 orginal, Vector3 dir)
    {
        // Cross(k*dir + orginal, orginal) equals k times Cross(dir, orginal), so after normalizing
        // k has no effect. For example dir (1,0,0) and orginal (0,0,-1) give the axis (0,1,0).
        float k = 10.0f;
        axis = Vector3.Cross(dir * k + orginal, orginal);
        axis.Normalize();
    }

    /// <summary>
    /// 判断是否是可旋转区域(planet F区，阻挡不能转)
    /// </summary>
    /// <param name="p"></param>
    /// <returns></returns>
    private bool isInRotateRegion(Vector3 p)
    {
        // Maps the surface point to planet UV and asks the scene fog system whether that UV lies
        // in its allowed rect.
        Vector2 uv = WorldPlanetUtil.Instance().getUV(p);
        return Planet.PlanetFowSystem.GetSceneFow().isInFowRect(uv);
    }

    /// <summary>
    /// Turns the camera about the target by the angle between the surface points under the last
    /// touch position and under that position minus deltaMove. During a coast the position stays
    /// where the finger was released.
    /// </summary>
    private void RotateSphere(Vector2 deltaMove)
    {
        if (deltaMove.magnitude == 0.0f)
        {
            return;
        }
        Vector2 lastPosition = m_RotateLastPosition - deltaMove;

        Vector3 orginalOld;
        Vector3 orginalNew;
        if (WorldPlanetUtil.Instance().getPlanetSurfacePosition(m_RotateLastPosition,out orginalOld) &&
            WorldPlanetUtil.Instance().getPlanetSurfacePosition(lastPosition, out orginalNew))
        {
            float angle = Vector3.Angle(orginalOld,orginalNew);
            camTrans.RotateAround(target.position, m_RotationLastAxis, angle);

            // In a drag or coast, leaving the rotate region undoes this step and starts a bounce,
            // saving the current delta.
            if (m_RotateMode != RotateMode.BandFoward && m_RotateMode != RotateMode.BandBack)
            {
                Vector3 curOrg;
                if (getFocusOrginal(out curOrg) && !isInRotateRegion(curOrg))
                {
                    m_RotateLastDeltaMoveTmp = m_RotateLastDeltaMove;
                    m_RotateMode = RotateMode.BandFoward;
                    camTrans.RotateAround(target.position, m_RotationLastAxis, -angle);
                }
            }
            else
            {
                // In BandBack, being back inside the region ends the bounce.
                if (m_RotateMode == RotateMode.BandBack)
                {
                    Vector3 curOrg;
                    if (getFocusOrginal(out curOrg) && isInRotateRegion(curOrg))
                    {
                        m_RotateMode = RotateMode.End;
                    }
                }
            }
        }
    }
    #endregion

    #region Common Handle
    /// <summary>
    /// 等待fowsystem实例化后再处理
    /// </summary>
    /// <returns></returns>
    bool WaitFowSystem()
    {
        // True while no scene fog system exists; every gesture handler ignores input until then.
        return Planet.PlanetFowSystem.GetSceneFow() == null;
    }
    private void OnPinch(PinchGesture gesture)
    {
        if (WaitFowSystem())
        {
            return;
        }

        if (Guide.GuideManager.Instance.IsInGuiding())
        {
            return;
        }

        if (WorldPlanetUtil.OperDlg != null && Guide.GuideManager.Instance.IsInGuiding())
        {
            return;
        }
        if (isInFocusing())
        {
            return;
        }
        if (gesture.Gap > 0)
        {
            // zoom out
            CleanOperPanel();
        }

        // A pinch cancels a drag or coast, but not a bounce.
        if (m_CameraControl == CameraControl.Move && (m_RotateMode == RotateMode.Rotating || m_RotateMode == RotateMode.Band))
        {
            m_RotateMode = RotateMode.End;
        }

        if (gesture.Phase != ContinuousGesturePhase.Ended)
        {
            if (gesture.Phase == ContinuousGesturePhase.Started)
            {
                // Records the ideal amount at pinch start, so the tilt check can detect a pinch
                // that has not moved it.
                m_ZoomBeginValue = ZoomIdealAmount;
            }

            // For example a 0.5 cm spread at speed 5 raises the ideal amount by 2.5 before
            // clamping.
            ZoomIdealAmount += m_ZoomSpeed * gesture.Delta.Centimeters();

            if (m_ZoomMode != ZoomMode.RotateFoward && m_ZoomMode != ZoomMode.RotateBack)
            {
                m_ZoomMode = ZoomMode.Zoomming;

                // When amount and ideal both sit at the maximum and the ideal has not moved since
                // the pinch began, the camera tilts and returns instead.
                if ((Mathf.Abs(m_ZoomAmount - ZoomIdealAmount) < 0.1f) &&
                    (Mathf.Abs(m_ZoomMaxAmount - ZoomIdealAmount) < 0.1f) &&
                    (Mathf.Abs(m_ZoomBeginValue - ZoomIdealAmount) < 0.1f))
                {
                    m_ZoomEulerAngleX = camTrans.localEulerAngles.x;
                    m_ZoomEulerAngleCurX = m_ZoomEulerAngleX;
                    m_ZoomEulerAngleMaxX = m_ZoomEulerAngleX + m_ZoomRotateAmount;
                    m_ZoomMode = ZoomMode.RotateFoward;
                }
            }


        }
    }

    private void OnDrag(DragGesture gesture) 
    {
        if (WaitFowSystem())
        {
            return;
        }

		// Drags are ignored until the main task is finished.
		if (!Singleton<Guide.GuideManager>.Instance.IsMainTaskFinish) {
			return;
		}

        if (Guide.GuideManager.Instance.IsInGuiding())
        {
            return;
        }

        if (WorldPlanetUtil.OperDlg != null && Guide.GuideManager.Instance.IsInGuiding())
        {
            return;
        }
        if (isInFocusing())
        {
            return;
        }

        if (gesture.DeltaMove.sqrMagnitude > 0.0f)
        {
            CleanOperPanel();
        }

        // A drag stops zoom easing but not a zoom tilt.
        if (m_CameraControl == CameraControl.Zoom && m_ZoomMode == ZoomMode.Zoomming)
        {
            m_ZoomMode = ZoomMode.End;
        }

        // A running bounce cannot be taken over by a drag.
        if (m_RotateMode == RotateMode.BandFoward || m_RotateMode == RotateMode.BandBack)
        {
            return;
        }

        // Holding the gesture makes UpdateDrag follow it; on Ended it is dropped and the coast
        // starts.
        if (gesture.Phase != ContinuousGesturePhase.Ended)
        {
            dragGesture = gesture;
            m_RotateMode = RotateMode.Rotating;
        }
        else
        {
            dragGesture = null;
            m_RotateMode = RotateMode.Band;
        }
    }

    private void OnTap(TapGesture gesture)
    {
        if (WaitFowSystem())
        {
            return;
        }

        if (WorldPlanetUtil.OperDlg != null && Guide.GuideManager.Instance.IsInGuiding())
        {
            return;
        }
        if (isInFocusing())
        {
            return;
        }

        // Raycasts NGUI at the tap position before reading isOverUI.
        UICamera.Raycast(gesture.Position);
        if (UICamera.isOverUI)
        {
            LogDebug.Log("OnTap UICamera.isOverUI");
            return;
        }

        ChestMiningSystem.Instance.OnTapSomeone(gesture.Selection);
        WorldPlanetUtil.Instance().showMilitaryPanel(false);
    }

    /// <summary>
    /// Rejects invalid IDs and stores the callback, ID and immediate flag. It then swings from the
    /// surface point under viewport (x, offY) to the planet's position. If no surface point lies
    /// there, no focus starts.
    /// </summary>
    public void FocusIsland(int planetID, float offY = 0.5f, OnVoidHandler<int> callback = null, bool immediate = false)
    {
        if ( !WorldPlanetUtil.Instance().IsPlanetIDValid(planetID))
        {
            return;
        }

        mCallbackCamFocus = callback;
        mFocusPlanetID = planetID;
        mFocusImmediate = immediate;

        Vector3 dst = WorldPlanetUtil.Instance().getIndexPosition(planetID);

        Vector3 orgin;
        if (!getCameraFocusOrginal(out orgin, offY))
        {
            return;
        }

        OnFocus(dst, orgin);
    }

    /// <summary>
    /// 获取焦点在planet上的位置原始值(不考虑ui遮挡，面板只挡住一半关系)
    /// </summary>
    /// <param name="orginal"></param>
    /// <returns></returns>
    private bool getFocusOrginal(out Vector3 orginal)
    {
        orginal = Vector3.zero;
        if (!WorldPlanetUtil.Instance().getPlanetSurfaceForCameraPosition(out orginal, new Vector3(0.5f, 0.5f, 0.0f))) 
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取焦点在planet上的位置原始值(考虑ui遮挡，面板只挡住一半关系)
    /// 如果日后不考虑状态面板挡住的问题，方法getFocusOrginal可以取消
    /// </summary>
    /// <param name="orginal"></param>
    /// <returns></returns>
    protected bool getCameraFocusOrginal(out Vector3 orginal, float offY)
    {
        orginal = Vector3.zero;

        float x = 0.5f;
        if (WorldPlanetUtil.Instance().isMilitaryPanelVisible())
        {
            // With the military panel visible, the focus point moves right; for example width 1000
            // and offsetX 400 give x = 0.7.
            x = (NGUITools.screenSize.x + MilitaryPanelSize.offsetX) / 2;
            x /= NGUITools.screenSize.x;
        }

        if (!WorldPlanetUtil.Instance().getPlanetSurfaceForCameraPosition(out orginal, new Vector3(x, offY, 0.0f)))
        {
            
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rotating the camera about orginal × dst by the angle between them, measured from the world
    /// origin, brings the point under the chosen viewport spot from orginal to dst. Equal
    /// directions give angle 0, so the focus ends in its first frame.
    /// </summary>
    protected void OnFocus(Vector3 dst, Vector3 orginal)
    {
        m_FocusMode = FocusMode.Focusing;
        
        m_FocusAngle = Vector3.Angle(orginal, dst);
        m_FocusAix = Vector3.Cross(orginal, dst);
        m_FocusAix.Normalize();
        m_FocusAngleCur = 0;
    }
    #endregion

    #region 地图json文件生成
    struct ExploreIdx
    {
        public int id;
    }

    [ContextMenu("Save Init Explore")]
    public void SaveInitExplore()
    {
        // Overwrites worldmap_initexplore.json with a JSON array holding one object with an id
        // field per distinct ID.
        mListExplores = mListExplores.Distinct().ToList();

        System.IO.StreamWriter sw = new System.IO.StreamWriter(
            PathConst.GetFullPath("Config/ConfigData/worldmap_initexplore.json"));
        StringBuilder sb = new StringBuilder();

        LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);
        writer.WriteArrayStart();

        foreach (int x in mListExplores)
        {
            ExploreIdx idx = new ExploreIdx();
            idx.id = x; 

            string json = LitJson.JsonMapper.ToJson(idx);
            LitJson.JsonMapper.ToJson(idx, writer);
        }

        writer.WriteArrayEnd();

        sw.Write(sb);
        sw.Close();
        sw.Dispose();
    }

    struct MappingIdx
    {
        public int planeid;
        public int planetid;
    }


    [ContextMenu("Save world_mapping")]
    public void SaveWorldMapping()
    {
        // Overwrites world_mapping.json; planeid is the 1-based position in the de-duplicated
        // list, so [7, 3, 7] becomes planeid 1 for planet 7 and 2 for planet 3.
        mListExplores = mListExplores.Distinct().ToList();

        System.IO.StreamWriter sw = new System.IO.StreamWriter(
            PathConst.GetFullPath("Config/ConfigData/world_mapping.json"));
        StringBuilder sb = new StringBuilder();

        LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);
        writer.WriteArrayStart();

        for (int i = 0; i < mListExplores.Count; i++)
        {
            MappingIdx idx = new MappingIdx();
            idx.planetid = mListExplores[i];
            idx.planeid = i + 1;
            string json = LitJson.JsonMapper.ToJson(idx);
            LitJson.JsonMapper.ToJson(idx, writer);
        }

        writer.WriteArrayEnd();

        sw.Write(sb);
        sw.Close();
        sw.Dispose();
    }

    #endregion

    /// <summary>
    /// Called for clicks outside the UI, pinches with a positive gap and moving drags.
    /// </summary>
    private void CleanOperPanel()
    {
        WorldPlanetUtil.DestroyOperDlg();
    }

}
