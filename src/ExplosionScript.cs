/*
 * Destroys its own game object whenever OnAnimEnd is called.
 */
using UnityEngine;

public class ExplosionScript : MonoBehaviour
{
    public void OnAnimEnd()
    {
        Destroy(gameObject);
    }
}
