/*
 * Component whose Start does nothing, so no purchasing code runs here.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class InAppController : MonoBehaviour
{
    void Start()
    {
    }
}
