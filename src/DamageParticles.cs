/*
 * Shows damage numbers and a kill marker as particle effects at a world position. The static entry
 * points create an empty GameObject, attach this component and call a simulate method. That method
 * instantiates one prefab per decimal digit, or a single kill prefab, loaded from Resources under
 * resPath, and plays its particle systems. Each holder schedules its own destruction after the
 * longest particle duration.
 */
using UnityEngine;


public class DamageParticles : MonoBehaviour
{
    public static string resPath = PathConst.ResEffectRoot + "Numbers/";
    private Transform selfTransform;
    private ParticleSystem[] nums;
    public int damageNum = 10;

    public static void DamageNumberShow(int number, Vector3 pos, float scale = 1, bool bgreen = false)
    {
        // Zero and negative values show nothing and create no object.
        if (number <= 0)
            return;

        GameObject obj = new GameObject();
        obj.transform.position = pos;
        var paticles = obj.AddComponent<DamageParticles>();
        paticles.damageNum = number;
        paticles.Simulate(scale, bgreen);
        
    }

    public static void DamageKillShow(Vector3 pos)
    {
        GameObject obj = new GameObject();
        obj.transform.position = pos;
        var paticles = obj.AddComponent<DamageParticles>();
        paticles.SimulateKill();
    }
    void Awake()
    {
        selfTransform = transform;
    }

    void Start()
    {
       
    }

    [ContextMenu("Simulate")]
    void Simulate(float fScale, bool bgreen)
    {
       
        float maxduration = 0;
        // For example, 125 gives "125", so the prefabs resPath + "1", "2" and "5" are loaded.
        string numstr = damageNum.ToString();
        Vector3 scrollPos = Vector3.zero;
        for (int i = 0; i < numstr.Length; ++i)
        {
            var obj = GameObject.Instantiate(Resources.Load(resPath + numstr[i])) as GameObject;
            obj.transform.parent = selfTransform;

            obj.transform.localPosition = scrollPos;

            string texturepath = string.Empty;
            // The digit texture takes the "g_" or "r_" prefix by bgreen, such as "r_5".
            if (bgreen)
            {
                texturepath = resPath + "g_" + numstr[i];
            }
            else
            {
                texturepath = resPath + "r_" + numstr[i];
            }
            foreach (var obj2 in obj.GetComponentsInChildren<ParticleSystem>())
            {
                obj2.renderer.material.mainTexture = Resources.Load(texturepath) as Texture;
                obj2.startSize *= fScale;
                if (obj2.duration > maxduration)
                {
                    maxduration = obj2.duration;
                }
                obj2.Play();
            }
            // Digits step right by 0.18 times scale; at scale 1, three digits sit at local x 0,
            // 0.18 and 0.36.
            scrollPos += Vector3.right * fScale * 0.18f;
        }

        // Cancelling first leaves one pending DestroySelf, timed to the longest duration.
        CancelInvoke("DestroySelf");
        Invoke("DestroySelf", maxduration);

    }

    [ContextMenu("Kill")]
    public void SimulateKill()
    {
        var obj = GameObject.Instantiate(Resources.Load(resPath + "zhan")) as GameObject;
        obj.transform.parent = selfTransform;
        obj.transform.localPosition = Vector3.zero;
        float maxduration = 0;
        foreach (var obj2 in obj.GetComponentsInChildren<ParticleSystem>())
        {
            if (obj2.duration > maxduration)
            {
                maxduration = obj2.duration;
            }
            obj2.Play();
        }
        CancelInvoke("DestroySelf");
        Invoke("DestroySelf", maxduration);
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    public static Vector3 getDamageNumberWidth(int number, float fScale)
    {
        string numstr = number.ToString();
        Vector3 scrollPos = Vector3.zero;
        for (int i = 0; i < numstr.Length; ++i)
        {
            // Steps 0.1 times scale per digit, so 125 at scale 2 gives (0.6, 0, 0).
            scrollPos += Vector3.right * fScale * 0.1f;
        }
        return scrollPos;
    }
}
