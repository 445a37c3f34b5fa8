/*
 * Launches the object upward with a one-time impulse of Speed. When no camera can see it any more,
 * it notifies CharacterScript.Instance and destroys itself.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour
{
	private Rigidbody2D _rig;

	public int Speed;

	void Start ()
	{
		_rig = GetComponent<Rigidbody2D> ();
		_rig.AddForce (Vector2.up * Speed, ForceMode2D.Impulse);
	}


	public void OnBecameInvisible ()
	{
		CharacterScript.Instance.OnProjectileDestroy (gameObject);
		Destroy (gameObject);
	}
}
