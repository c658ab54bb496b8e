/*
 * Plays the AudioSource on the object named RoomName while a Player-tagged collider is inside this
 * trigger, and stops it on exit.
 */
using UnityEngine;

public class Room : MonoBehaviour
{
    public string RoomName;

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("Uscito");
        if (other.tag == "Player")
        {
            GameObject.Find(RoomName).GetComponent<AudioSource>().Play();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        Debug.Log("Uscito");
        if (other.tag == "Player")
        {
            GameObject.Find(RoomName).GetComponent<AudioSource>().Stop();
        }
    }
}
