/*
 * Empty component class that declares no fields or methods and adds no behavior.
 */
using UnityEngine;

public class BulletBillboard : MonoBehaviour
{

}
