/*
 * Runs a periodic update loop for city buildings, barracks and the science system. A lazily
 * created singleton owns one coroutine-backed Task that, every 0.2 seconds, ticks each building,
 * then each barrack, then science. Those ticks are skipped while disconnected or while a scene is
 * loading, but the loop keeps running. Start creates the task on its first call and resumes it on
 * later calls; Pause suspends it without discarding it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RecruitSystem;

namespace Construction
{
    public class MajorCityTick
    {
        private static MajorCityTick instance = null;
        public static MajorCityTick Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MajorCityTick();
                }

                return instance;
            }
        }

        private Task tick_task;
        public void Start()
        {
            if (tick_task == null)
            {
                // Created only when absent, so repeated Start calls resume the same loop instead
                // of starting a second one.
                tick_task = new Task(Tick(), false, true);
            }
            else
            {
                Resume();
            }
        }

        public void Pause()
        {
            if (tick_task != null)
            {
                tick_task.Pause();
            }
        }

        private void Resume()
        {
            tick_task.Unpause();
        }

        private void Stop()
        {
            tick_task.Stop();
        }

        private IEnumerator Tick()
        {
            while (true)
            {
                if (Game.Instance.isConnected && !SceneManager.isLoading)
                {
                    List<BuildingData> buildings = BuildingManager.Instance.Get();
                    for (int i = 0; i < buildings.Count; i++)
                    {
                        BuildingData b = buildings[i];
                        b.Tick();
                    }

                    List<Barrack> barracks = BarrackManager.Instance.Get();
                    for (int i = 0; i < barracks.Count; i++)
                    {
                        Barrack b = barracks[i];
                        b.Tick();
                    }

                    ScienceSys.Instance().Tick();
                }

                // The wait is yielded on every pass, including skipped ones, so the loop waits
                // between checks even when it does nothing.
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
