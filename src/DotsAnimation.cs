/*
 * Static helper that slides a GameObject in one of four directions with an overshoot-and-settle
 * motion. MoveTo starts a coroutine through TaskManager. The coroutine waits beginDelay, then
 * moves the object by distance over 0.4s, pulls it back 0.05 over 0.1s, and pushes it forward 0.05
 * over 0.1s. Every object in motion sits in a shared list, so callers can poll isAnimating across
 * all calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using Holoville.HOTween;

public static class DotsAnimation
{
    public enum DIRECTION
    {
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }

    public static bool isAnimating = false;
    /// <summary>
    /// Each call adds one entry and later removes one, so a target moved twice at once appears
    /// twice.
    /// </summary>
    public static List<GameObject> animateObjects = new List<GameObject>();

    public static void MoveTo(GameObject target, DIRECTION direction, float distance, float beginDelay = 0f)
    {
        TaskManager.StartCoroutine(CoAppearFrom(target, direction, distance, beginDelay));
    }

    private static IEnumerator CoAppearFrom(GameObject target, DIRECTION direction, float distance, float beginDelay = 0f)
    {
        // Unity's null check is also true for destroyed objects, so this check after each wait
        // drops a target destroyed mid-animation.
        if (target == null)
        {
            animateObjects.Remove(target);
            isAnimating = false;
            yield break;
        }
        isAnimating = true;
        animateObjects.Add(target);

        yield return new WaitForSeconds(beginDelay);
        
        if (target == null)
        {
            animateObjects.Remove(target);
            isAnimating = animateObjects.Count > 0;
            yield break;
        }
        Vector3 pos = target.transform.position;
        pos = GetDestinationPos(direction, pos, distance);

        TweenParms parms = new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack);
        HOTween.To(target.transform, 0.4f, parms);

        yield return new WaitForSeconds(0.4f);

        if (target == null)
        {
            animateObjects.Remove(target);
            isAnimating = animateObjects.Count > 0;
            yield break;
        }
        // Example: UP from y 0 with distance 1 reaches y 1, then 0.95 here, then 1 again in the
        // next step.
        pos = GetDestinationPos(direction, pos, 0.05f, true);

        parms = new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack);
        HOTween.To(target.transform, 0.1f, parms);
        
        yield return new WaitForSeconds(0.1f);
        
        if (target == null)
        {
            animateObjects.Remove(target);
            isAnimating = animateObjects.Count > 0;
            yield break;
        }
        pos = GetDestinationPos(direction, pos, 0.05f);

        parms = new TweenParms().Prop("position", pos).Ease(EaseType.Linear);
        HOTween.To(target.transform, 0.1f, parms);

        yield return new WaitForSeconds(0.1f);
        
        animateObjects.Remove(target);
        // isAnimating goes false only when no other object is still in motion.
        if (animateObjects.Count == 0)
        {
            isAnimating = false;
        }
    }

    /// <summary>
    /// Moves pos along one axis; isReverse negates distance, so it steps against direction.
    /// </summary>
    private static Vector3 GetDestinationPos(DIRECTION direction, Vector3 pos, float distance, bool isReverse = false)
    {
        if (isReverse)
        {
            distance *= -1;
        }
        if (direction == DIRECTION.UP || direction == DIRECTION.DOWN)
        {
            pos.y = direction == DIRECTION.UP ? pos.y + distance : pos.y - distance;
        }
        else
        {
            pos.x = direction == DIRECTION.RIGHT ? pos.x + distance : pos.x - distance;
        }

        return pos;
    }
}
