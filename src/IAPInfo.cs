/*
 * Holds the shop id that StorePopupHandler looks up when this button buys.
 */
using UnityEngine;

public class IAPInfo : MonoBehaviour
{
    public string shopId;
}
