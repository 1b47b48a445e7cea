/*
 * Shows a countdown bar for one building. ShowPanel stores the finish time and total duration,
 * sets the icon and background, draws once, and then schedules TickTime, which redraws against the
 * TimeUtil.Local2GMT clock until HidePanel stops it. SetTime updates the bar on every call but
 * rewrites the time label at most once per second, tracked in _lstTime.
 */
using UnityEngine;
using System;
using Construction;
using RecruitSystem;

namespace Construction
{
    public class ProgressPanel : MonoBehaviour
    {
        public UIPanel self_panel;
        public UIProgressBar progress;
        public UITexture icon;
        public UISprite icon_bg;
        public UILabel time;
       
        //经建造时间推出倒计时结束时间点
        private DateTime _finishDateTime;
        private int _totalSeconds;

        private string _iconStr = "icon";
        private string _iconBgStr = "bg";

        private static readonly TimeSpan SecondSpan = new TimeSpan(0, 0, 1);
        /// <summary>
        /// 有背景时候的偏移量
        /// </summary>
        private static readonly Vector3 RectOffset = new Vector3(-0.3f, -6.8f, 0);
        /// <summary>
        /// 无背景时候的偏移量初始量
        /// </summary>
        private static readonly Vector3 InitOffset = new Vector3(-3, -10f, 0);
       /// <summary>
       /// 上一次显示进度条时间
       /// </summary>
        private DateTime _lstTime = DateTime.MinValue;

        private string _timeText = string.Empty;
        /// <summary>
        /// The bar shows the elapsed fraction. Example: totalSeconds 120 with the finish 30 seconds
        /// ahead gives delta 30 and (120 - 30) / 120 = 0.75. Past the finish time delta goes
        /// negative and the computed value exceeds 1, and a totalSeconds of 0 makes the float
        /// division non-finite.
        /// </summary>
        public void SetTime(DateTime now, DateTime finish, int totalSeconds)
        {
            if (now - _lstTime >= SecondSpan)
            {

                _lstTime = now;
                _timeText = StringFormatUtil.TimeToString(finish - now,2);
                if (!time.text.Equals(_timeText))
                {
                    time.text = _timeText;
                }
            }

            float delta = (float)(finish - now).TotalSeconds;
            float left = (totalSeconds - delta) * 1.0f / totalSeconds;
            progress.value = left;
        }

        private void SetOffset(bool offset)
        {
            if (offset)
            {
                icon_bg.transform.localPosition = RectOffset;
            }
            else
            {
                icon_bg.transform.localPosition = InitOffset;
            }
        }

		/// <summary>
		/// 隐藏UI和倒计时
		/// </summary>
        public void HidePanel()
        {
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
            }

            // Resetting _lstTime makes the next SetTime rewrite the label at once instead of
            // waiting up to a second.
            _lstTime = DateTime.MinValue;
            this.CanelInvokeEx(TickTime);
        }

        private void TickTime()
        {
            SetTime(TimeUtil.Local2GMT(), _finishDateTime, _totalSeconds);
        }
		/// <summary>
		/// 外部调用该函数来显示相应的UI
		/// </summary>
		/// <param name="finishTime">Finish time.</param>
		/// <param name="totalS">Total s.</param>
		/// <param name="texture">Texture.</param>
		/// <param name="iconBg">Icon background.</param>
		/// <param name="offset">If set to <c>true</c> offset.</param>
        public void ShowPanel(DateTime finishTime, int totalS, Texture texture, string iconBg = "", bool offset = false)
        {
            _finishDateTime = finishTime;
            _totalSeconds = totalS;
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            // Background and texture are reassigned only when they change; textures are compared
            // by name, so a different texture with the same name is not swapped in.
            if (!_iconBgStr.Equals(iconBg))
            {
                _iconBgStr = iconBg;
                icon_bg.spriteName = iconBg;
            }

            if (null == icon.mainTexture || !icon.mainTexture.name.Equals(texture.name))
            {
                icon.mainTexture = texture;
            }
            SetTime(TimeUtil.Local2GMT(), finishTime, totalS);
            this.InvokeRepeatingEx(TickTime, 0, 0.1F);
        }
    }

}
