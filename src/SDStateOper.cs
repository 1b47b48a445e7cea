/*
 * Holds the research-state widgets. Researching shows or hides Cancel, Speed, Count and Time
 * together and leaves the Research button untouched.
 */
using UnityEngine;

public class SDStateOper : MonoBehaviour {
    public UIButton Cancel;

    public UIButton Speed;

    public UIButton Research;

    public UILabel Time;

    public UILabel Count;

    private void Researching( bool r ) {
        NGUITools.SetActive(Cancel.gameObject, r);
        NGUITools.SetActive(Speed.gameObject, r);
        NGUITools.SetActive(Count.gameObject, r);
        NGUITools.SetActive(Time.gameObject, r);
    }


}
