/*
 * Empty component: it declares no fields or methods and does nothing when attached.
 */
using UnityEngine;

public class MyV4VC : MonoBehaviour {

}
