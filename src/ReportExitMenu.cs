/*
 * Exit returns to the major city scene if that was the previous scene, and otherwise to the world
 * scene.
 */
using UnityEngine;

public class ReportExitMenu : MonoBehaviour {

	void Start () {
	}
	
	void OnDestroy () {
	}
        

    public void Exit()
    {
        if (Singleton<SceneManager>.Instance.lastScene.SceneName.Equals(MajorCitySceneHandler.sceneName))
        {
            MajorCitySceneHandler.Run();
        }
        else
        {
            WorldSceneHandler.Run(false);
        }
    }
        
}
