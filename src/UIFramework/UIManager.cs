/*
 * A window framework on NGUI. BasicWindow tracks a shown flag and drives show and hide with an
 * optional animation and virtual hooks. UIManager is a lazily found or created singleton under the
 * first UIRoot that creates, finds, layers and messages windows. Showing may first hide the other
 * windows, then lifts the window's panels above every shown window. Hiding runs the quit animation
 * before deactivating or destroying the object. Windows are created from prefabs by type through
 * WindowResource and start inactive and marked hidden.
 */
using UnityEngine;
using System;

namespace UIFramework
{
    public class BasicWindow : MonoBehaviour,IWindowHanlder
    {
        public bool destroy_on_hide;
        public WindowShowMode show_mode;
        public WindowModal modal_type;
        public WindowAnimation show_animation;
        public UIWidget modal_widget;
        [HideInInspector]
        public bool shown;
        public bool front_on_show = true;

        /// <summary>
        /// Takes the name and animation from the overrides, then applies the serialized shown flag,
        /// so a window saved as hidden starts inactive.
        /// </summary>
        void Awake()
        {
            name = GetWindowName();
            show_animation = GetWindowAnimation();
            gameObject.SetActive(shown);
        }

        [ContextMenu("ToggleWindow")]
        public void Toggle()
        {
            if (shown)
                Hide();
            else
                Show();
        }

        [ContextMenu("ShowWindow")]
        public void Show()
        {
            if(shown)
            {
                Debug.LogWarning("window already showed");
                return;
            }
            
            // Other windows are hidden first, so the depth lift below only has to clear the
            // windows that stay visible; this window is not shown yet and does not count itself.
            if(show_mode == WindowShowMode.HideOthers)
            {
                UIManager.Instance.HideAllWindows();
            }
            if(front_on_show)
                UIManager.Instance.BringToForeFront(this);
            
            // shown is set before OnShow, so the hook already sees the window as shown.
            shown = true;
            gameObject.SetActive(true);
            OnShow();
            if(show_animation!=null)
                show_animation.EnterAnimation(gameObject,()=>{});
        }

        [ContextMenu("HideWindow")]
        public void Hide()
        {
            if (!shown)
            {
                Debug.Log("window already hid");
                return;
            }
                  
            // shown is cleared before the quit animation, so a Toggle during that animation calls
            // Show again.
            shown = false;
            OnHide();
            if(show_animation!=null)
            {
                
                // Deactivation or destruction is deferred until the quit animation reports
                // completion.
                show_animation.QuitAnimation(gameObject, () => 
                {
                    if (destroy_on_hide)
                        Destroy(gameObject);
                    else
                        gameObject.SetActive(false);
                });
            }
            else
            {
                if (destroy_on_hide)
                    Destroy(gameObject);
                else
                    gameObject.SetActive(false);
            }
        }

        public void ReceiveMessage(object[] msg)
        {
            OnReceiveMsg(msg);
        }

        public virtual string GetWindowName()
        {
            return "UIWindow";
        }

        public virtual WindowAnimation GetWindowAnimation()
        {
            return WindowAnimationFactory.common;
        }

        public virtual void OnReceiveMsg(object[] msg)
        {
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }
    }

    public class UIManager : MonoBehaviour
    {
        private static UIManager instance = null;

        public static UIManager Instance
        {
            get
            {
                // The first access throws when there is no UIRoot; otherwise it reuses a manager
                // under the first root or adds a new child there.
                if (instance == null)
                {
                    if (UIRoot.list.Count <= 0)
                        throw new NullReferenceException("not find any UIRoot to add child window");
                    instance = UIRoot.list[0].GetComponentInChildren<UIManager>();
                    if (null == instance)
                        instance = NGUITools.AddChild<UIManager>(UIRoot.list[0].gameObject);
                    else
                        instance.transform.parent = UIRoot.list[0].transform;
                    instance.name = "(singleton) WindowManager";
                }
                return instance;
            }
        }

        void Awake()
        {
            if (FindObjectsOfType<UIManager>().Length > 1)
            {
                Debug.LogError("[WindowManager] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
            }
        }

        void OnDestroy()
        {
            // Clearing the cache makes the next Instance access look up or create a manager again.
            instance = null;
        }

        public void BringToForeFront(BasicWindow window)
        {
            // For example, if the highest shown depth is 5, depth is 6, and this window's panels
            // at 2 and 4 move to 6 and 8.
            int depth = GetHighestDepth();
            UIPanel[] panels = window.GetComponentsInChildren<UIPanel>(true);
            int lowest = int.MaxValue;
            for (int i = 0; i < panels.Length; i++)
                lowest = Mathf.Min(lowest, panels[i].depth);
            for (int i = 0; i < panels.Length; i++)
            {
                // Panels are moved so the lowest one sits at depth, keeping their order within
                // the window.
                panels[i].depth = depth + panels[i].depth - lowest;
            }
        }

        public T CreateWindow<T>() where T : BasicWindow
        {
            GameObject window_obj = NGUITools.AddChild(gameObject, WindowResource.GetPrefab<T>());
            T window = window_obj.GetComponent<T>();
            // New windows start inactive with shown false, so the first Show call is not refused.
            window.gameObject.SetActive(false);
            window.shown = false;
            return window;
        }

        public T GetWindow<T>(bool include_hide = true) where T : BasicWindow
        {
            // Only active windows are searched here, and null is returned when none is found;
            // nothing is created.
            if (!include_hide)
                return GetComponentInChildren<T>();
            // Inactive windows count too; when none exists, one is created from its prefab.
            T[] windows = GetComponentsInChildren<T>(true);
            if (windows.Length > 0)
                return windows[0];
            return CreateWindow<T>();
        }

        public void ShowWindow<T>() where T : BasicWindow
        {
            T window = GetWindow<T>(true);
            if (null == window)
                throw new NullReferenceException("(UIWindow): " + typeof(T).ToString() + "doesn't exist !");
            window.Show();
        }

        public void HideWindow<T>() where T : BasicWindow
        {
            T window = GetWindow<T>(true);
            if (null == window)
                throw new NullReferenceException("UIWindow: " + typeof(T).ToString() + "doesn't exist !");
            window.Hide();
        }

        /// <summary>
        /// Returns one above the highest panel depth in shown windows, or 1 when no window is
        /// shown. The search covers only active window objects.
        /// </summary>
        public int GetHighestDepth()
        {
            int depth = 0;
            foreach (BasicWindow window in GetComponentsInChildren<BasicWindow>())
            {
                if (window.shown)
                {
                    UIPanel[] panels = window.GetComponentsInChildren<UIPanel>(true);
                    for (int i = 0; i < panels.Length; i++)
                    {
                        if (panels[i].depth > depth)
                            depth = panels[i].depth;
                    }
                }
            }
            return depth + 1;
        }

        public void HideAllWindows()
        {
            // Only active windows are found here, and each one marked shown is hidden.
            foreach (BasicWindow window in GetComponentsInChildren<BasicWindow>())
            {
                if (window.shown)
                    window.Hide();
            }
        }

        public void SendWindowMessage(BasicWindow window, object[] msg)
        {
            if (null == window)
                throw new ArgumentNullException("window to send message is null !");
            window.ReceiveMessage(msg);
        }
    }
}
