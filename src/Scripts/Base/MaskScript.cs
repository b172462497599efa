/*
 * Destroys its own object on its first 2D collision.
 */
using UnityEngine;

public class MaskScript : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(this.gameObject);
    }
}
