/*
 * On Awake, sets target active or inactive per toEnable, only when the current iOS device type
 * equals targetIOSType; a null target is ignored.
 */
using UnityEngine;
using Daltevio;

public class EnableOnDevice : MonoBehaviour
{
    public GameObject target;
    public IOSType targetIOSType;

    [Header("Set this to False will disable")]
    public bool toEnable = true;
    void Awake()
    {
        if(target != null)
        {
            IOSType curDevice = TBIOSDeviceType.GetIOSType();
            if (curDevice == targetIOSType)
            {
                target.SetActive(toEnable);
            }
        }
    }
}
