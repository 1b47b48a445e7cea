/*
 * Shows the one-key speedup button and its diamond price only while BarrackManager reports
 * barracks that can be sped up. Available refills ava_list by ref. A click passes that list to
 * RecruitManager. Each LateUpdate sums the diamond cost over the list into Diamonds. That sum runs
 * every frame when alway_check is on, or otherwise only while the button is shown. Selection
 * events subscribed in OnEnable and removed in OnDisable, plus show_at_init in Awake, also decide
 * visibility.
 */
using Construction;
using System.Collections.Generic;
using UnityEngine;

namespace RecruitSystem
{
    public class OnekeySpeedup : MonoBehaviour
    {
        public GameObject speedup_btn;
        public bool show_at_init;
        public UILabel diamonds;
        /// <summary>
        /// Starts at 0. Because the setter returns early on an equal value, the label keeps its
        /// scene text until a nonzero total arrives.
        /// </summary>
        int _all_diamonds;
        public int Diamonds
        {
            get
            {
                return _all_diamonds;
            }
            set
            {
                // The comparison runs before clamping. With 0 stored, a value of -5 passes, is
                // clamped to 0, and rewrites the label as 0.
                if (value == _all_diamonds)
                {
                    return;
                }

                _all_diamonds = Mathf.Clamp(value, 0, int.MaxValue);
                diamonds.text = _all_diamonds.ToString();
            }
        }


        /// <summary>
        /// Records the last Show or Hide call; the non-checking branch of LateUpdate relies on it.
        /// </summary>
        bool show;
        public bool alway_check = true;


        List<Barrack> ava_list = new List<Barrack>();

        void Awake()
        {
            // Assignment replaces any click handler already on the button.
            UIEventListener.Get(speedup_btn).onClick = Speedup;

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
        /// 根据选择的建筑类型，显示或隐藏兵营中的 一键加速按钮
        /// </summary>
        public void ToggleShow(int instance_id, bool selected)
        {
            if (selected)
            {
                // Only a selected barrack can show the button. Selecting any other building hides
                // it.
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

        public void Speedup(GameObject o)
        {
            if (Available())
            {
                // The list passed on is the one just refilled by Available.
                RecruitManager.Instance.OnekeySpeedup(ava_list);
            }
        }

        public bool Available()
        {
            return BarrackManager.Instance.SpeedupAvaliable(ref ava_list);
        }

        void LateUpdate()
        {
            if (alway_check)
            {
                if (Available())
                {
                    Show();
                    // Each barrack's price comes from its remaining and total recruit minutes. Two
                    // barracks priced 3 and 5 give a total of 8.
                    int diamonds = 0;
                    for (int i = 0; i < ava_list.Count; ++i)
                    {
                        Barrack one_barrack = ava_list[i];
                        diamonds += ResourceConvert.TimeToDiamondsInRecruit(one_barrack.RemainMins(), one_barrack.RecruitMins());
                    }

                    Diamonds = diamonds;
                }
                else
                {
                    Hide();
                }
            }
            else
            {
                // With alway_check off the price is refreshed only while the button is shown, and
                // the button is never shown from here.
                if (show)
                {
                    if (Available())
                    {
                        int diamonds = 0;
                        for (int i = 0; i < ava_list.Count; ++i)
                        {
                            Barrack one_barrack = ava_list[i];
                            diamonds += ResourceConvert.TimeToDiamondsInRecruit(one_barrack.RemainMins(), one_barrack.RecruitMins());
                        }

                        Diamonds = diamonds;
                    }
                    else
                    {
                        Hide();
                    }
                }
            }
        }

        public void Show()
        {
            show = true;
            if (speedup_btn.activeInHierarchy == false)
            {
                speedup_btn.SetActive(true);
            }
        }

        public void Hide()
        {
            show = false;

            // Hide guards against a missing button, unlike Show.
            if (speedup_btn != null && speedup_btn.activeInHierarchy == true)
            {
                speedup_btn.SetActive(false);
            }
        }


    }
}
