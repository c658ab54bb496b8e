using UnityEngine;

public class BlackBox : MonoBehaviour
{
    public int idstanza;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        
    }
}
