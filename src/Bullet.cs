/*
 * Moves a projectile along its own right axis at a set speed, damages the first Enemy-tagged
 * trigger it enters and then removes itself, or removes itself after five seconds if it hits
 * nothing.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	[SerializeField]
	private float speed = 10f;
	[SerializeField]
	private	int damage = 35;

	[SerializeField]
	private Rigidbody2D rb2d;
	private float secondsToDestroy = 5f;
	private void Start()
	{
		if (!rb2d)
			rb2d = GetComponent<Rigidbody2D>();

		rb2d.velocity = transform.right * speed;

		StartCoroutine(DestroyBullet());
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag("Enemy")) {
			EnemyController enemy = col.gameObject.GetComponent<EnemyController>();
			// A tagged object without an EnemyController still uses up the bullet.
			if (enemy != null)
				enemy.TakeDamage(damage);
			Destroy(gameObject);
		}
	}
	private System.Collections.IEnumerator DestroyBullet()
	{
		yield return new WaitForSeconds(secondsToDestroy);
		Destroy(gameObject);
	}
}
