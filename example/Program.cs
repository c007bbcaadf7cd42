// The start: it does the engine's part, building the scene the editor would hold, and plays it from
// typed lines, printing what the screen shows after each. "<keys> [steps]" holds keys for that many
// steps (default 1): w a s d move, f the mouse button (released by a line without f, which fires),
// . nothing. "restart" presses the end screen's button.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Build assigns every one of these on each load, so after a reload they refer to the new
	/// scene's objects; the tests read them through a static import.
	/// </summary>
	public static Text scoreText, powerText;
	public static Slider powerSlider;
	public static Canvas tips, gameEndCanvas;
	public static Button restartButton;
	public static LineRenderer laser;
	public static AudioSource music;
	public static EnemyManager enemyManager;
	public static List<GameObject> enemyPrefabs;
	public static GameObject bulletPrefab;

	public static void Main()
	{
		Load();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine(Play(line));
		}
	}

	public static void Load()
	{
		// Registering Build as the builder means every LoadScene("Game") destroys the current
		// objects, runs Build, then starts each sound set to play on awake.
		SceneManager.builders["Game"] = Build;
		SceneManager.LoadScene("Game");
	}

	public static string Play(string line)
	{
		if (line.Trim() == "restart") {
			if (!gameEndCanvas.enabled) {
				return "restart: no button while the end screen is hidden";
			}
			// After the handler runs, the line becomes "." so one idle step is taken and reported
			// like any other line.
			restartButton.onClick();
			line = ".";
		}
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int steps = 1;
		// Refused: no words, more than two, a first word with any character outside w a s d f and
		// '.', or a count that is not a positive integer; "wd 50" gives 50 steps, while "d 0" and
		// "x" are refused.
		if (words.Length is 0 or > 2 || words[0].Trim('w', 'a', 's', 'd', 'f', '.') != "" || words.Length == 2 && !(int.TryParse(words[1], out steps) && steps > 0)) {
			return $"cannot read: {line}";
		}
		int held(char key) => words[0].Contains(key) ? 1 : 0;
		// Opposite keys cancel: "ad" gives 1 - 1 = 0.
		Input.horizontal = held('d') - held('a');
		Input.vertical = held('w') - held('s');
		// The mouse stays down only for lines containing f; Engine.Step copies it into mouseBefore
		// at the end of each step, so the first step of a line without f sees a release.
		Input.mouse = held('f') == 1;
		for (int i = 0; i < steps; i++) {
			Engine.Step();
		}
		// The ship and laser are tested through Object's bool conversion, so a destroyed ship
		// prints "gone" instead of failing.
		var ship = GameObject.FindGameObjectWithTag("Player");
		var color = powerText.color;
		int count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
		return $"t={Time.time:0.00} | {scoreText.text} | {powerText.text} (size {powerText.fontSize}, colour {color.r},{color.g},{color.b}) | slider {powerSlider.value}"
			+ $" | ship {(ship ? ship.transform.position : "gone")} | laser {(laser && laser.enabled ? $"{laser.GetPosition(0)} to {laser.GetPosition(1)}" : "off")} | tips {tips.enabled}"
			+ $" | end screen {gameEndCanvas.enabled} | enemies {count("Enemy")} | bullets {count("Bullet")} | explosions {count("Explosion")} | music {(music.isPlaying ? music.volume : "off")}";
	}

	static GameObject Make(string name, float x = 0, string tag = "Untagged", GameObject parent = null, bool prefab = false)
	{
		// Prefabs are kept out of Engine.objects, so they get no messages, physics or tag matches
		// until Instantiate copies them.
		var gameObject = new GameObject(name, prefab) { tag = tag };
		// Parent is set before position because the position setter stores the offset from the
		// parent: Sight made at 0.6 under a ship at 0 keeps local 0.6 and follows the ship.
		gameObject.transform.parent = parent?.transform;
		gameObject.transform.position = new Vector3(x, 0);
		return gameObject;
	}

	// Sets [SerializeField] fields as the engine's scene loader does.
	static T Add<T>(GameObject gameObject, params (string field, object value)[] fields) where T : Component, new()
	{
		var component = gameObject.AddComponent<T>();
		foreach (var (field, value) in fields) {
			// Looks up a non-public instance field on T by name; a name that does not exist makes
			// GetField return null and SetValue throw.
			typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		}
		return component;
	}

	static void Build()
	{
		var sfx = Make("SFX", tag: "SFX");
		AudioSource sound(string name) => Make(name, parent: sfx).AddComponent<AudioSource>();
		music = sound("Music");
		music.playOnAwake = true;
		var sfxPlaying = Add<SFXPlaying>(sfx, ("Shoot", sound("Shoot")), ("Explosion", sound("Explosion")), ("Music", music), ("GameEnd", sound("GameEnd")));

		scoreText = Make("ScoreText").AddComponent<Text>();
		powerText = Make("PowerText").AddComponent<Text>();
		powerText.fontSize = 36;
		powerText.color = new(188, 188, 188, 255);
		powerSlider = Make("PowerSlider").AddComponent<Slider>();

		var gameEndObject = Make("GameEndCanvas");
		gameEndCanvas = gameEndObject.AddComponent<Canvas>();
		var button = Make("RestartButton", parent: gameEndObject);
		button.AddComponent<Image>();
		Make("Text", parent: button).AddComponent<Text>();
		restartButton = button.AddComponent<Button>();
		var gameEnd = Add<GameEnd>(gameEndObject, ("gameEndCanvas", gameEndCanvas), ("restartButton", restartButton));
		restartButton.onClick = gameEnd.RestartGame;

		var tipsObject = Make("TipsCanvas");
		tips = tipsObject.AddComponent<Canvas>();
		Add<Tips>(tipsObject, ("tips", tips));

		var explosion = Make("Explosion", tag: "Explosion", prefab: true);
		enemyPrefabs = new();
		foreach (var name in new[] { "CircleEnemy", "SquareEnemy", "HexagonEnemy" }) {
			var enemy = Make(name, tag: "Enemy", prefab: true);
			enemy.AddComponent<Rigidbody2D>();
			enemy.AddComponent<Collider2D>();
			Add<EnemyController>(enemy, ("frequency", 3f), ("magnitude", 0.3f), ("explosionPrefab", explosion));
			enemyPrefabs.Add(enemy);
		}
		bulletPrefab = Make("Bullet", tag: "Bullet", prefab: true);
		bulletPrefab.AddComponent<Rigidbody2D>();
		var bulletCollider = bulletPrefab.AddComponent<Collider2D>();
		bulletCollider.size = new(0.2f, 0.2f);
		// Being a trigger makes every contact with the bullet arrive as OnTriggerEnter2D, with the
		// other collider, rather than OnCollisionEnter2D.
		bulletCollider.isTrigger = true;
		Add<Bullet>(bulletPrefab);
		enemyManager = Add<EnemyManager>(Make("EnemyManager"), ("enemys", enemyPrefabs));

		// A 1 by 20 box centred at x -9.5 spans x -10 to -9 and y -10 to 10.
		Make("Edge", -9.5f, "Edge").AddComponent<Collider2D>().size = new(1, 20);

		var ship = Make("Ship", tag: "Player");
		var animator = ship.AddComponent<Animator>();
		animator.SetBool("isAlive", true);
		var sight = Make("Sight", 0.6f, parent: ship);
		// With the stub's z-only rotation, -90° turns up (0, 1) into (1, 0) and right into (0,
		// -1), so the sight's up axis points along +x.
		sight.transform.rotation = Quaternion.Euler(0, 0, -90);
		laser = sight.AddComponent<LineRenderer>();
		// These are world positions taken while the ship sits at the origin: the bullet spawn
		// point sits 0.8 ahead and moves with the ship, while SpawnPoint at x -7 has no parent and
		// stays put.
		Add<Player>(ship, ("rb2d", ship.AddComponent<Rigidbody2D>()), ("bulletPrefab", bulletPrefab), ("bulletSpawnPoint", Make("BulletSpawnPoint", 0.8f, parent: ship).transform),
			("spawnPoint", Make("SpawnPoint", -7).transform), ("animator", animator), ("enemyManager", enemyManager), ("gameEnd", gameEnd),
			("laser", Add<Laser>(sight, ("LaserHitPoint", Make("LaserHitPoint").transform))), ("sFXPlaying", sfxPlaying),
			("scoreText", scoreText), ("powerSlider", powerSlider), ("powerText", powerText));
		ship.AddComponent<Collider2D>();
	}
}
