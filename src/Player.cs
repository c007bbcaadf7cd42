/*
 * Controls the player ship: input read in Update steers the Rigidbody in FixedUpdate, holding the
 * left mouse button shows the aim laser, and releasing it fires a bullet if there is power. Power
 * starts at 10, drops by one per shot and regains one every two seconds up to 10, and score rises
 * by one per OnEnemyKilled event. Die ends the game only once: it stops spawns, shows the end
 * screen and destroys the remaining enemies.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
	[SerializeField]
	private float speed = 3.5f;
	[SerializeField]
	private Rigidbody2D rb2d;
	[SerializeField]
	private GameObject bulletPrefab;
	[SerializeField]
	private Transform bulletSpawnPoint;
	[SerializeField]
	private Transform spawnPoint;
	[SerializeField]
	private int score = 0;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private EnemyManager enemyManager;
	[SerializeField]
	private GameEnd gameEnd;
	[SerializeField]
	private Laser laser;
	[SerializeField]
	private SFXPlaying sFXPlaying;
	readonly private float powerAdditionTime = 2f;
	private bool isAlive = true;
	private int power = 10;
	private float horizontal, vertical;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Slider powerSlider;
	[SerializeField]
	private Text powerText;

	void Start()
    {
		if (!rb2d)
			rb2d = GetComponent<Rigidbody2D>();
		
		if (!animator)
			animator = GetComponent<Animator>();

		if(spawnPoint != null)
			transform.position = spawnPoint.position;

	}
	private void OnEnable()
	{
		EnemyController.OnEnemyKilled += IncrementScore;
		// The first call comes at once and adds nothing while power is full, and later calls come
		// every powerAdditionTime seconds.
		InvokeRepeating("IncrementPower", 0, powerAdditionTime);
	}

	private void Update()
	{
		horizontal = Input.GetAxisRaw("Horizontal");
		vertical = Input.GetAxisRaw("Vertical");
		if (isAlive) {
			if (Input.GetKey(KeyCode.Mouse0))
				laser.ShowLaser(true);
			if (Input.GetKeyUp(KeyCode.Mouse0)) {
				laser.ShowLaser(false);
				Fire();

			}
		}
	}
	void FixedUpdate()
    {

		float diagonal = 1;
		if (horizontal != 0 && vertical != 0) {
			// Slows diagonal moves: with speed 3.5 each axis gets 2.625 instead of 3.5.
			diagonal = 0.75f;
		}
		if(isAlive)
			rb2d.velocity = new Vector2(horizontal * diagonal * speed, vertical * diagonal * speed);

		powerText.text = $"POWER: {power}";
		powerSlider.value = power;

		scoreText.text = $"SCORE: {score}";
	}

	private void IncrementScore(string nothing)
	{
		score++;
	}
	private void IncrementPower()
	{
		if (power < 10) {
			power++;
		}
		// Puts back the default text style when power climbs back up from empty.
		if (power == 1) {
			powerText.fontSize = 36;
			powerText.color = new Color32(188, 188, 188, 255);
		}
	}

	private void Fire()
	{
		if (power > 0) {
			sFXPlaying.PlayAudio("Shoot");
			Instantiate(bulletPrefab, bulletSpawnPoint.position, bulletSpawnPoint.rotation);
			power--;
			
			return;
		}
		StartCoroutine(BlinkPowerText());
		
	}
	private IEnumerator BlinkPowerText()
	{
		powerText.color = new Color32(188, 0, 0, 255);
		powerText.fontSize = 39;
		yield return new WaitForSeconds(0.4f);
		powerText.fontSize = 36;
		powerText.color = new Color32(188, 188, 188, 255);
	}

	public void Die()
	{
		if (isAlive) {
			laser.ShowLaser(false);
			sFXPlaying.PlayAudio("Explosion");
			sFXPlaying.PlayAudio("GameEnd");
			gameEnd.ShowGameEndScreen();
			enemyManager.GameEnd();
			// Unsubscribing here, and stopping the manager above, before the loop below keeps
			// these forced deaths from adding score or spawning new enemies.
			EnemyController.OnEnemyKilled -= IncrementScore;
			foreach (GameObject meteor in GameObject.FindGameObjectsWithTag("Enemy")) {
				meteor.GetComponent<EnemyController>().Die();
			}
			isAlive = false;
			animator.SetBool("isAlive", false);
			Debug.Log($"{gameObject.name} die");
			Destroy(gameObject, 4f);
		}
		
	}
}
