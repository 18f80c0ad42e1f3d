/*
 * Adds nothing to ObjectMovement; it behaves exactly as its base class.
 */
using UnityEngine;

public class ItemMovement : ObjectMovement {
}
