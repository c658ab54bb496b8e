using UnityEngine;

public class PlayerTrigger : MonoBehaviour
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

    /// <summary>
    /// Records the room id last entered by the player and by the enemy. GameManager only stores
    /// them.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player") FindObjectOfType<GameManager>().actualPlayerRoom = idstanza;
        if (collision.GetComponent<AIManager>() != null) FindObjectOfType<GameManager>().actualEnemyRoom = idstanza;
    }
}
