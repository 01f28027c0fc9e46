using UnityEngine;

/// <summary>
/// Holds one course object per level (200 levels in two packs), all hidden in the scene, and shows
/// the one that is played.
/// </summary>
public class PlatformController : MonoBehaviour
{
  public GameObject[] platforms;

  public void GeneratePlatform(int posLvl)
  {
    platforms[posLvl].SetActive(true);
  }

  // Endless mode: a course drawn anew each time MainScene loads.
  public void GenerateRandomPlatform()
  {
    platforms[Random.Range(0, platforms.Length)].SetActive(true);
  }
}
