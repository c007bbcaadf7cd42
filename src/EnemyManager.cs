/*
 * Spawns one copy of each listed enemy prefab at start. While spawning is on, it replaces each
 * killed enemy with a new copy of the prefab whose name the kill event reports. Every spawn is
 * placed at x 11 with a random y from a zone set for that prefab. GameEnd unsubscribes from the
 * event and turns spawning off.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
	[SerializeField]
	private bool spawnEnemys = true;
	[SerializeField]
	private List<GameObject> enemys;
	Dictionary<string, float[]> enemySpawnZones;

	private void Start()
	{
		enemySpawnZones = new Dictionary<string, float[]>();
		// Keys must match the prefab names exactly; CircleEnemy, for example, spawns with y
		// between -4 and 4.
		enemySpawnZones.Add("CircleEnemy", new float[2] { 4f, -4f});
		enemySpawnZones.Add("SquareEnemy", new float[2] { 3f, -3f});
		enemySpawnZones.Add("HexagonEnemy", new float[2] { 2f, -2f});
		foreach (GameObject enemy in enemys) {
			SpawnEnemy(enemy);
		}
	}
	private void OnEnable()
	{
		EnemyController.OnEnemyKilled += SpawnEnemy;
	}

	public void GameEnd()
	{
		EnemyController.OnEnemyKilled -= SpawnEnemy;
		spawnEnemys = false;
	}

	private void SpawnEnemy(Object enemy)
	{
		if (spawnEnemys) {
			Vector3 spawnPos = new Vector3(11f, Random.Range(enemySpawnZones[enemy.name][0], enemySpawnZones[enemy.name][1]));
			Instantiate(enemy, spawnPos, transform.rotation);
			Debug.Log($"{enemy.name} spawned in {{x:{spawnPos.x}, y:{spawnPos.y}}}");
		}
	}
	private void SpawnEnemy(string enemyName)
	{
		if (spawnEnemys) {
			GameObject enemy = enemys.Find(enemy => enemy.name == enemyName);
			Vector3 spawnPos = new Vector3(11f, Random.Range(enemySpawnZones[enemy.name][0], enemySpawnZones[enemy.name][1]));
			Instantiate(enemy, spawnPos, transform.rotation);
			Debug.Log($"{enemy.name} spawned in {{x:{spawnPos.x}, y:{spawnPos.y}}}");
		}
	}
}
