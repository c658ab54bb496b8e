/*
 * Switches every SpriteRenderer under a door between GameManager's two sorting layers, and hands
 * any colliding Utente to the elevator's Use.
 */
using UnityEngine;

public class AscensoreTrigger : MonoBehaviour
{
    public Ascensore manager;
    public void LayerUp()
    {
        foreach (SpriteRenderer element in GetComponentsInChildren<SpriteRenderer>())
        {
            element.sortingLayerName = GameManager.LayerUp;
        }
    }
    public void LayerDown()
    {
        foreach (SpriteRenderer element in GetComponentsInChildren<SpriteRenderer>())
        {
            element.sortingLayerName = GameManager.LayerDown;
        }
    }

    private void OnCollisionEnter2D(Collision2D collider)
    {
        if (collider.gameObject.GetComponent<Utente>() != null) manager.Use(collider.gameObject);
    }
}
