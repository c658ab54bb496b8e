using UnityEngine;

public class Opener : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Any collision with an object tagged Locked removes that object.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.transform.tag == "Locked")
            Destroy(coll.gameObject);
    }
}
