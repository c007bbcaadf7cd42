/*
 * Drives the example game through Program.Play just as typed lines would, then checks the HUD,
 * sounds, enemies, bullets and end screen. The constructor sends console output to a StringWriter
 * so that "sound:" lines can be searched. It then loads the scene and takes one idle step so every
 * behaviour has had Start. Program's fields and the engine are static and shared: each load
 * destroys the previous scene's objects, but the step counter is never reset, so Time.time keeps
 * rising from test to test and timings are checked by counting steps. Each step is 0.02 s, so 50
 * steps make a second.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Program;
using Object = UnityEngine.Object;

public class GameTests : IDisposable
{
	readonly StringWriter output = new();
	static readonly Color32 grey = new(188, 188, 188, 255);

	public GameTests()
	{
		Console.SetOut(output);
		Load();
		Play(".");
	}

	public void Dispose() => enemyManager.GameEnd();

	static GameObject Ship => GameObject.FindGameObjectWithTag("Player");
	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	static GameObject Place(float x, float y, float turn = 0) => Object.Instantiate(enemyPrefabs[1], new Vector3(x, y), Quaternion.Euler(0, 0, turn));
	static void ClearEnemies() => Array.ForEach(Tagged("Enemy"), enemy => Object.Destroy(enemy));

	static void Shoot(int times)
	{
		for (int i = 0; i < times; i++) {
			Play("f");
			Play(".");
		}
	}

	[Fact]
	public void StartSpawnsOneEnemyOfEachKindAndShowsTipsMusicAndHud()
	{
		var enemies = Tagged("Enemy");
		Assert.Equal(new[] { "CircleEnemy(Clone)", "SquareEnemy(Clone)", "HexagonEnemy(Clone)" }, enemies.Select(e => e.name));
		Assert.All(enemies.Zip(new[] { 4, 3, 2 }), e => Assert.True(e.First.transform.position.x == 11 && Math.Abs(e.First.transform.position.y) <= e.Second));
		Assert.Equal((true, true, 0.05f), (tips.enabled, music.isPlaying, music.volume));
		Assert.Equal(("SCORE: 0", "POWER: 10", 10f), (scoreText.text, powerText.text, powerSlider.value));
	}

	[Fact]
	public void ShipMovesAtItsSpeedAndScalesEachAxisOnADiagonal()
	{
		Play("d 50");
		Play("wd 50");
		Play(".");
		// Movement shows one step after its input, so exactly 50 steps of each line count, one
		// second each: 3.5 along x, then 2.625 on both axes, which is 3.5 × 0.75.
		Assert.Equal(-7 + 3.5 + 2.625, Ship.transform.position.x, 0.01);
		Assert.Equal(2.625, Ship.transform.position.y, 0.01);
	}

	[Fact]
	public void LaserShowsWhileHeldUpToTheFirstColliderOrTheOrigin()
	{
		ClearEnemies();
		Play("f");
		// -6.4 is the ship's -7 plus the sight's 0.6; with no collider ahead the stub's Raycast
		// returns the default point, x 0.
		Assert.Equal((-6.4f, 0f), (laser.GetPosition(0).x, laser.GetPosition(1).x));
		Place(-3, 0);
		Play("f 2");
		Assert.True(laser.enabled);
		// The square's 1-wide box starts with its near face at -3.5 and drifts 0.07 left per step,
		// so the hit lands a little left of -3.5.
		Assert.InRange(laser.GetPosition(1).x, -3.7, -3.5);
		Play(".");
		Assert.False(laser.enabled);
	}

	[Fact]
	public void FiringPlaysShootSpendsPowerAndSendsABulletRight()
	{
		Shoot(1);
		Play(". 25");
		Assert.Contains("sound: Shoot", output.ToString());
		Assert.Equal("POWER: 9", powerText.text);
		// The bullet starts at the spawn point, -7 + 0.8, and covers 0.2 a step, 10 per second.
		Assert.Equal(-6.2 + 25 * 0.2, Tagged("Bullet").Single().transform.position.x, 0.01);
	}

	[Fact]
	public void AShotAtNoPowerIsRefusedAndBlinksAndPowerComesBackEveryTwoSecondsUpToTen()
	{
		Play(". 100");
		Assert.Equal("POWER: 10", powerText.text);
		Shoot(10);
		Play(". 38");
		output.GetStringBuilder().Clear();
		Shoot(1);
		Assert.DoesNotContain("Shoot", output.ToString());
		Assert.Equal((39, new Color32(188, 0, 0, 255)), (powerText.fontSize, powerText.color));
		Play(". 19");
		Assert.Equal(39, powerText.fontSize);
		Play(".");
		Assert.Equal((36, grey), (powerText.fontSize, powerText.color));
		Play(". 16");
		Shoot(1);
		Play(". 2");
		Assert.Equal((36, grey), (powerText.fontSize, powerText.color));
		Play(".");
		Assert.Equal("POWER: 1", powerText.text);
	}

	[Fact]
	public void BulletsHurtOnlyEnemiesAndAreRemovedAfterFiveSeconds()
	{
		ClearEnemies();
		var stray = Object.Instantiate(bulletPrefab, new Vector3(-11, 0), default);
		// A bullet lasts 5 s: it survives 250 steps and is gone on the 251st.
		Play(". 250");
		Assert.True(stray);
		Play(".");
		Assert.False(stray);
		var enemy = Place(0, 0);
		Shoot(2);
		Play(". 30");
		Assert.True(enemy && Tagged("Bullet").Length == 0);
		Shoot(1);
		Play(". 30");
		Assert.False(enemy);
	}

	[Fact]
	public void EnemiesDriftLeftWhileWavingAlongTheirUpAxis()
	{
		ClearEnemies();
		var enemy = Place(5, 0);
		Play(". 50");
		Assert.Equal(5 - 3.5, enemy.transform.position.x, 0.01);
		// Time.time has already advanced past the step that moved the enemy, hence one 0.02 step
		// back; 0.3 and 3 are the magnitude and frequency Build gives every enemy.
		Assert.Equal(0.3 * Math.Sin((Time.time - 0.02) * 3), enemy.transform.position.y, 0.001);
	}

	[Fact]
	public void ADeadEnemyExplodesScoresAndRespawnsButNotWhenYoung()
	{
		ClearEnemies();
		var enemy = Place(3, 0).GetComponent<EnemyController>();
		Play(".");
		enemy.TakeDamage(100);
		Assert.True(enemy);
		Play(". 5");
		enemy.TakeDamage(100);
		Assert.Contains("sound: Explosion", output.ToString());
		var spawned = Tagged("Enemy").Single();
		Assert.Equal(("SquareEnemy(Clone)", 11f), (spawned.name, spawned.transform.position.x));
		Play(". 38");
		Assert.Equal(("SCORE: 1", 1), (scoreText.text, Tagged("Explosion").Length));
		Play(".");
		Assert.Empty(Tagged("Explosion"));
	}

	[Fact]
	public void TouchingEnemiesBothDieAndAnEnemyAtTheLeftEdgeEndsTheGame()
	{
		ClearEnemies();
		var left = Place(0, 0, turn: 180);
		var right = Place(2.4f, 0);
		Play(". 20");
		Assert.False(left || right || gameEndCanvas.enabled);
		// The edge box ends at x -9, so this 1-wide enemy touches it once its centre passes -8.5,
		// about 8 steps of drift.
		Place(-8, 3);
		Play(". 20");
		Assert.True(gameEndCanvas.enabled);
	}

	[Fact]
	public void GameEndStopsSpawningKillsEnemiesFreezesAndRemovesTheShip()
	{
		// The ship's box spans -7.5 to -6.5, so an enemy at -5.5 has 0.5 to drift before touching.
		Place(-5.5f, 0);
		Play(". 20");
		Assert.Contains("sound: Explosion\nsound: GameEnd", output.ToString());
		Assert.False(music.isPlaying || Tagged("Enemy").Any() || Ship.GetComponent<Animator>().GetBool("isAlive"));
		Assert.Equal("SCORE: 0", scoreText.text);
		var position = Ship.transform.position;
		Play("df 10");
		Play(". 150");
		Assert.Equal(position, Ship.transform.position);
		Assert.Empty(Tagged("Bullet"));
		Play(". 50");
		Assert.Null(Ship);
	}

	[Fact]
	public void RestartWorksOnlyFromTheEndScreenAndReloadsTheScene()
	{
		Assert.StartsWith("restart:", Play("restart"));
		Place(-5.5f, 0);
		Play(". 20");
		Play("restart");
		Assert.Equal(("SCORE: 0", "POWER: 10", 3, -7f), (scoreText.text, powerText.text, Tagged("Enemy").Length, Ship.transform.position.x));
		Assert.Equal((true, false, true), (tips.enabled, gameEndCanvas.enabled, music.isPlaying));
	}

	[Fact]
	public void TipsHideAfterFiveSeconds()
	{
		Play(". 249");
		Assert.True(tips.enabled);
		Play(".");
		Assert.False(tips.enabled);
	}
}
