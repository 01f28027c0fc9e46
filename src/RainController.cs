using UnityEngine;

/// <summary>
/// Sits on the rain object of the rain levels; GameController holds it, and no script calls a
/// member of it.
/// </summary>
public class RainController : MonoBehaviour
{
}
