using UnityEngine;

/// <summary>
/// Moves a bird right at a constant speed and hides it once it passes the right border.
/// </summary>
public class BirdMoveRight : MonoBehaviour
{
  public float speed;
  public GameObject borderColliderRightObject;

  void Update()  
    {
    
    // Once the bird is disabled, Update stops running, so it is not moved again.
    if (gameObject.transform.position.x > borderColliderRightObject.transform.position.x)
    {
      gameObject.SetActive(false);
    }
 

    //Move in the Vector3.right direction by speed amount each step
        transform.Translate(Vector3.right * (Time.deltaTime * speed));
    }
}
