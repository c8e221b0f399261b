using UnityEngine;

/// <summary>
/// The studio's common component base; it adds nothing.
/// </summary>
public class MonoBehaviourAG : MonoBehaviour
{
}
