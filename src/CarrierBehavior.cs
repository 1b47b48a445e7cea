/*
 * Drives a carrier model that shows one of three cargo objects and switches between a move
 * animation and a stand clip. SetCarrierType picks the cargo and stores a join pose for that type,
 * and CarrierArrived stops movement and snaps the model to that pose. CarrierStart, CarrierArrived
 * and CarrierExit forward to the linked CarrierProduct's OnEnter, OnArrive and OnExit when one is
 * set.
 */
using UnityEngine;


public class CarrierBehavior : MonoBehaviour {

    public resource_type type = resource_type.DIAMOND;

    public GameObject gold;
    public GameObject wood;
    public GameObject stone;

    private Animation ani;

    public Animator carrierAni;

    [HideInInspector]
    public CarrierProduct carrier;

    public AnimationClip clip1;
    public AnimationClip clip2;

	private Vector3 mJoinPos = Vector3.zero;
    private Quaternion mJoinQuat = Quaternion.identity;

    void Awake()
    {
        // clip2 is added under its own name here so that Exit can later play it by name.
        ani = GetComponent<Animation>();
        if (carrierAni != null)
        {
            carrierAni.SetBool("move", true);
        }

        ani.AddClip(clip2, clip2.name);
    }

    public void SetCarrierType(resource_type type)
    {
        // Hides all three cargo objects before showing the one for this type. For any other type
        // none is shown, and the join pose keeps its previous value, which starts at the origin
        // with no rotation.
        this.type = type;
        if (gold != null)
        {
            gold.SetActive(false);
        }
        if (wood != null)
        {
            wood.SetActive(false);
        }
        if (stone != null)
        {
            stone.SetActive(false);
        }

        switch (type)
        {
            case resource_type.WOOD:
                if (wood != null)
                {
                    wood.SetActive(true);
                }
				mJoinPos = new Vector3(-4.6f , 0, 5f);
				mJoinQuat = Quaternion.Euler(0 , 240.7f , 0);
                break;
            case resource_type.GOLD:
                if (gold != null)
                {
                    gold.SetActive(true);
                }
				mJoinPos = new Vector3( -2.7f, 0, 6.3f );
				mJoinQuat = Quaternion.Euler( 0, 220f, 0 );
                break;
            case resource_type.STONE:
                if (stone != null)
                {
                    stone.SetActive(true);
                }
				mJoinPos = new Vector3( -3.5f , 0, 5.6f );
				mJoinQuat = Quaternion.Euler( 0, 229.3f, 0 );
                break;
            default:
                break;
        }
    }
    
    private void CarrierStart()
    {
        if (carrier != null)
        {
            carrier.OnEnter();
        }
    }

    /// <summary>
    /// Stops the legacy animation and makes clip2 its default, turns off the Animator's move flag
    /// and notifies the carrier. The join pose is applied last, so this object's own transform ends
    /// there.
    /// </summary>
    public void CarrierArrived()
    {
        if (ani != null)
        {
            ani.Stop();
            ani.clip = clip2;
            carrierAni.SetBool("move", false);
        }

        if (carrier != null)
        {
            carrier.OnArrive();
        }

		transform.position = mJoinPos;
        transform.rotation = mJoinQuat;
    }

    public void CarrierStart2()
    {
       
    }

    void CarrierExit()
    {
        if (carrier != null)
        {
            carrier.OnExit();
        }
    }

    /// <summary>
    /// Starts clip2 again and sets move back on the Animator.
    /// </summary>
    public void Exit()
    {
        if (ani != null)
        {
            ani.Play(clip2.name);
            carrierAni.SetBool("move", true);
        }
    }
}
