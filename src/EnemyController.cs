/*
 * Drives one enemy, which drifts left in a sine wave, loses health from bullets and dies on
 * contact with another enemy, the edge or the player; the last two also kill the player. Dying
 * plays an explosion and raises the static OnEnemyKilled event with the prefab name, which the
 * manager uses to respawn and the player uses to score. For the first 0.1 seconds godMode makes
 * Die do nothing.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
	[SerializeField]
	private int health = 100;
	[SerializeField]
	private float speed = 3.5f;

	private bool godMode = true;

	public delegate void EnemyKilled(string enemyName);
	public static event EnemyKilled OnEnemyKilled;

	[SerializeField]
	private Rigidbody2D rb2d;
	[SerializeField]
	private float frequency;
	[SerializeField]
	private float magnitude;
	private Vector3 position;
	[SerializeField]
	private GameObject explosionPrefab;

	void Start()
	{
		if (!rb2d)
			rb2d = GetComponent<Rigidbody2D>();

		position = transform.position;

		StartCoroutine(DisableGodMode());
	}

	private void FixedUpdate()
	{
		// position is the path without the wobble, and the sine offset goes only into
		// transform.position, so it never builds up; with speed 3.5 and a 0.02 s step the path
		// moves 0.07 units per step.
		position -= speed * Time.deltaTime * transform.right;
		transform.position = position + magnitude * Mathf.Sin(Time.time * frequency) * transform.up;
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.CompareTag("Enemy")) {
			Die();

		}
		else if (col.gameObject.CompareTag("Edge")) {
			GameObject.FindGameObjectWithTag("Player")?.GetComponent<Player>().Die();
			Die();
		}
		else if (col.gameObject.CompareTag("Player")) {
			col.gameObject.GetComponent<Player>().Die();
			Die();
		}
	}

	public void TakeDamage(int damage)
	{
		health -= damage;

		if (health <= 0)
			Die();
	}
	private System.Collections.IEnumerator DisableGodMode()
	{
		yield return new WaitForSeconds(0.1f);
		godMode = false;
	}
	public void Die()
	{
		if (!godMode)
		{

			GameObject.FindGameObjectWithTag("SFX").GetComponent<SFXPlaying>().PlayAudio("Explosion");
			Destroy(Instantiate(explosionPrefab, transform.position, transform.rotation), 0.75f);

			if (OnEnemyKilled != null) {
				// Removing the clone suffix lets EnemyManager match this name against its prefab
				// list and spawn-zone keys.
				gameObject.name = gameObject.name.Replace("(Clone)", "");
				OnEnemyKilled(gameObject.name);
			}
			Destroy(gameObject);
			Debug.Log($"{gameObject.name} die");
		}
    }
}
