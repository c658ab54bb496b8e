/*
 * Each frame, casts a ray of length units in the Utente's facing direction. If the ray meets
 * ChiavePorta, the character is frozen for 3 seconds and then that door object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chiave : MonoBehaviour
{
    public float length;
    public GameObject ChiavePorta;
    void Update()
    {
        int direzione = GetComponent<Utente>().direzione;
        // direzione is -1 or 1, so the ray points left or right. RaycastAll returns every hit
        // along it, and only the ChiavePorta object is matched.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, Vector2.right * direzione, length);
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider.gameObject.Equals(ChiavePorta))
            {
                StartCoroutine(Open(hit.transform.gameObject));
            }
        }
    }

    IEnumerator Open(GameObject porta)
    {
        GetComponent<Utente>().canMove = false;
        yield return new WaitForSeconds(3);
        GetComponent<Utente>().canMove = true;
        Destroy(porta);
    }
}
