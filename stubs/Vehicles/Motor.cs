// Stand-in for the vehicle physics library: the engine part in a car's children, where effects mount.
using UnityEngine;

public class Motor : MonoBehaviour
{
}
