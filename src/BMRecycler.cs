/*
 * Pool marker: Release deactivates the GameObject, Reset reactivates it, and IsPrepared requires
 * State PREPARED plus an inactive GameObject.
 */
using UnityEngine;

public class BMRecycler : MonoBehaviour
{
    public RECYCLE_STATE    State       = RECYCLE_STATE.PREPARED;

    public bool IsPrepared
    {
        get { return State == RECYCLE_STATE.PREPARED && IsRecycleable; }
    }

    public virtual bool IsRecycleable
    {
        get { return !gameObject.activeSelf; }
    }

    public virtual void Release()
    {
        gameObject.SetActive(false);
    }

    public virtual void Reset()
    {
        gameObject.SetActive(true);
    }
}
