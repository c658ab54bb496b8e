/*
 * Clicking this object wins the game if the ghost is less than 2 units away horizontally.
 */
using UnityEngine;

public class Claire : MonoBehaviour
{
    void OnMouseDown()
    {
        float distance = Mathf.Abs(transform.position.x - FindObjectOfType<GhostSwitcher>().transform.position.x);
        if (distance < 2)
        {
            FindObjectOfType<GameManager>().won = true;
        }
        

    }
}
