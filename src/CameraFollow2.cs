/*
 * Empty component that requires a Camera on the same object but declares no members.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow2 : MonoBehaviour
{
    
}
