/*
 * Controls weather particles and lightning, and keeps the system in front of the camera. Enabling
 * always switches to rain. SwitchWeather turns rain or snow on by option number and starts
 * repeating lightning only for rain. Each lightning flash is an iTween ping-pong of this object's
 * Light intensity, driven by callbacks looked up by name.
 */
using UnityEngine;


public class WeatherSystem : MonoBehaviour
{
    // [cameraTrans]
    public Transform cameraTrans;

    // [Particles]
    // [Particle-窗景-叶瓣](Spring)
    public GameObject petal;

    // [Particle-下雨](RainFall)
    public GameObject rain;

    // [Particle-窗景-鹅毛](Winter)
    public GameObject maple;

    // [Particle-下雪](SnowFall)
    public GameObject snow;

    /// <summary>
    /// 1 means rain and 2 means snow; any other value turns both off.
    /// </summary>
    int cur_option;

    // Use this for initialization
    void OnEnable()
    {
        SwitchWeather(1);
    }

    public int getCurWeather()
    {
        return cur_option;
    }

    public void FixedUpdate()
    {
        // Follows the camera on X and keeps 150 units ahead of it on Z, while holding its own
        // height.
        transform.position = new Vector3(cameraTrans.position.x, transform.position.y, cameraTrans.position.z + 150);
    }

    public void ChangeWeatherBySeason(string season)
    {
        switch (season)
        {
            case "spring":
                {
                    break;
                }
            case "summer":
                {
                    break;
                }
            case "fall":
            case "autumn":
                {
                    break;
                }
            case "winter":
                {
                    break;
                }
        }
    }

    void SwitchWeather(int option)
    {
        cur_option = option;
        if (rain != null)
        {
            rain.SetActive(option == 1);
            // Cancelling first stops repeat schedules from stacking when rain is chosen again.
            CancelInvoke("CastLightning");
            if (option == 1)
            {
                // First flash after 1 second, then one every 8 seconds. This only runs when rain
                // is assigned.
                InvokeRepeating("CastLightning", 1, 8);
			}
		}
        if (snow != null)
        {
            snow.SetActive(option == 2);
        }
    }

    public void CastLightning()
    {
        // Without a Light on this object no tween is started.
        if (GetComponent<Light>() != null)
        {
            // Intensity moves between 0.5 and 1.0 in 0.15-second legs; the method names are passed
            // as strings, so renaming them breaks the tween.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.5, "to", 1.0,
                    "looptype", "pingPong", "easetype", "easeOutBounce",
                     "time", 0.15, "onupdate", "OnLightningUpdate", "oncomplete", "OnLightningComplete"));
        }
    }

    void OnLightningUpdate(float value)
    {
        if (light != null)
        {
            light.intensity = value;
        }
    }

    void OnLightningComplete()
    {
        // The tween is stopped when the completion callback finds the intensity back at 0.5, the
        // value it started from.
        if (light != null && light.intensity == 0.5f)
        {
            iTween.Stop(gameObject);
        }
    }
}
