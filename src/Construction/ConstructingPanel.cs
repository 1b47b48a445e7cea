/*
 * Shows a construction countdown: the Set methods store the finish time and total seconds.
 * UpdateTime is polled every 0.1 s from Start; it redraws the bar and label, or hides the object
 * once that time has passed.
 */
using UnityEngine;
using System;
namespace Construction
{
    public class ConstructingPanel : MonoBehaviour
    {
        public UIProgressBar progress;
        public UILabel time;
        public UILabel diamonds;
        int totalSeconds;
        DateTime finish_time = new DateTime();
        public ConstructingPanel()
        {
        }

        public void Start()
        {
            this.InvokeRepeatingEx(UpdateTime, 0f, 0.1f);
        }

        public void UpdateTime()
        {
            if (TimeUtil.Local2GMT() > this.finish_time)
            {
                gameObject.SetActive(false);
            }
            else {
                gameObject.SetActive(true);
                // Fraction elapsed: with totalSeconds 600 and 150 s left, 1 - 150/600 gives 0.75.
                progress.value = 1 - Convert.ToSingle((this.finish_time - TimeUtil.Local2GMT()).TotalSeconds) / totalSeconds;
                time.text = StringFormatUtil.TimeToString(this.finish_time - TimeUtil.Local2GMT(), 2);
            }
        }

        public void SetFinishTime(DateTime finish_time)
        {
            this.finish_time = finish_time;
        }
        public void SetFinishTime(DateTime finish_time, int total_seconds)
        {
            this.finish_time = finish_time;
            totalSeconds = total_seconds;
        }

        public void SetBuilding(int building_id, DateTime finish_time)
        {
            DateTime now = TimeUtil.Local2GMT();
            TimeSpan time = finish_time - now;
            int need_time = BuildingConfig.GetBuildingTime(building_id);
            SetFinishTime(finish_time, need_time);

            // One diamond per started 6 minutes remaining: 1000 s gives 1000/60/6 ≈ 2.78, rounded
            // up to 3. This is computed only here, not on each tick.
            diamonds.text = Mathf.CeilToInt(Convert.ToSingle(time.TotalSeconds) / 60 / 6).ToString();

        }
    }
}
