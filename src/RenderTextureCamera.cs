/*
 * A component with no members; it adds no behavior to its GameObject.
 */
using UnityEngine;

public class RenderTextureCamera : MonoBehaviour
{
}
