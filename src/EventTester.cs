/*
 * Declares EventTester, a MonoBehaviour with no fields or methods.
 */
using UnityEngine;
public class EventTester:MonoBehaviour{
}
