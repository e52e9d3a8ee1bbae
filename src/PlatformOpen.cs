using UnityEngine;

/// <summary>
/// Marks a trap's hidden platform; the desk buttons switch it on when their level uses the trap.
/// </summary>
public class PlatformOpen : MonoBehaviour
{
}
