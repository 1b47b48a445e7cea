/*
 * Shows the one-key recruit button only while BarrackManager reports barracks that can recruit.
 * Available refills ava_list by ref, and a click hands that list to RecruitManager. Visibility is
 * set in Awake from show_at_init, and by city selection events between OnEnable and OnDisable.
 * LateUpdate also sets it, every frame when always_check is on, or otherwise only to hide a shown
 * button once nothing is available.
 */
using Construction;
using System.Collections.Generic;
using UnityEngine;

namespace RecruitSystem
{
    public class OnekeyRecruit : MonoBehaviour
    {
        public GameObject recruit_btn;
        public bool show_at_init;
        /// <summary>
        /// Records the last Show or Hide call. It does not track the button's actual activity,
        /// which also depends on its parents.
        /// </summary>
        bool show;
        public bool always_check = true;


        List<Barrack> ava_list = new List<Barrack>();

        void Awake()
        {
            // Assignment replaces any click handler already on the button.
            UIEventListener.Get(recruit_btn).onClick = Recruit;
            if (show_at_init && Available())
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        void OnEnable()
        {
            if (NewMajorCity.Instance != null)
            {
                NewMajorCity.Instance.select_event.Add(ToggleShow);
            }
        }

        void OnDisable()
        {
            if (NewMajorCity.Instance != null)
            {
                NewMajorCity.Instance.select_event.Remove(ToggleShow);
            }
        }

        /// <summary>
        /// 根据选择的建筑类型，显示或隐藏兵营中的 一键招募按钮
        /// </summary>
        public void ToggleShow(int instance_id, bool selected)
        {
            if (selected)
            {
                // Selecting a building that is not a barrack hides the button even when recruits
                // are available.
                if (BarrackManager.Instance.Contain(instance_id) && Available())
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
            else
            {
                Hide();
            }
        }

        public void Recruit(GameObject o)
        {
            if (Available())
            {
                // The list passed on is the one just refilled by Available, so it matches the
                // state at click time.
                RecruitManager.Instance.OnekeyRecruit(ava_list);
            }
        }

        public bool Available()
        {
            return BarrackManager.Instance.RecruitLstAvaliable(ref ava_list);
        }

        void LateUpdate()
        {
            if (always_check)
            {
                if (Available())
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
            else
            {
                // Without always_check this branch can only hide. Showing is then left to Awake
                // and ToggleShow.
                if (show)
                {
                    if (!Available())
                    {
                        Hide();
                    }
                }
            }
        }

        public void Show()
        {
            show = true;
            // activeInHierarchy is also false under an inactive parent. SetActive(true) then only
            // sets the button's own flag.
            if (recruit_btn.activeInHierarchy == false)
            {
                recruit_btn.SetActive(true);
            }
        }

        public void Hide()
        {
            show = false;
            if (recruit_btn.activeInHierarchy == true)
            {
                recruit_btn.SetActive(false);
            }
        }


    }
}
