/*
 * Runs one level. It spawns random enemies at random intervals, counts down the level timer, and
 * opens the shop when the timer runs out. Every five seconds it raises the lower bound of the
 * spawn interval. It also keeps and displays the score.
 */
using System;
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;

public class LevelManagerScript : MonoBehaviour
{
	#region Nested Models

	public enum ScoreType
	{
		Enemy,
		Building,
		Damage,
	}

	#endregion
	public static LevelManagerScript Instance;
	public Object[] _buildingPrefabs;
	private float _spawnTimeMultiplier = 3f;
	private float _spawnTimeDelta = 1f;
	private float _maxObjSpawnTime;
	private float _startMinObjSpawnTime = 0.5f;
	private float _minObjSpawnTime = 0.5f;
	private float _currentSpawnTime;
	private float _spawnTimer;
	private float _difTimer;
	private const float DifDeltaTime = 5f;

	/// <summary>
	/// Indexed by the ScoreType value: Enemy gives 100, Building 50 and Damage -200. The order must
	/// match the enum.
	/// </summary>
	private readonly int[] _scoreValues = {100, 50, -200};

	public Object[] EnemyPrefs;
	private float _levelLength;
	private float _timer;
	private bool _isCompleted;

	private Camera _cam;
	
	public Object ExplosionPrefab;

	public UnityEngine.UI.Text TimeLabel;
	public UnityEngine.UI.Text ScoreLabel;
	private int _currentScore;

	public int Score { get { return _currentScore; } }

	public static int LevelsCount = 20;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		_difTimer = DifDeltaTime;
		// The upper bound shrinks with the level. Level 0 gives 0.5+1+3·1 = 4.5 s, and level 10
		// gives 0.5+1+3·0.5 = 3.0 s.
		_maxObjSpawnTime = _minObjSpawnTime + _spawnTimeDelta + _spawnTimeMultiplier * ((LevelsCount - LevelsInfo.GetCurrentLevel())/(float)LevelsCount);
		_currentSpawnTime = UnityEngine.Random.Range(_minObjSpawnTime, _maxObjSpawnTime);
		_cam = Camera.main;
		_spawnTimer = _currentSpawnTime;
		// Level 10 lasts 60+100 = 160 s.
		_levelLength = 60f + 10*LevelsInfo.GetCurrentLevel();
		_timer = _levelLength;
		SetScoreUi();
		// Music is only switched if a music object exists.
		if (!MMusic.Instance)
			return;
		MMusic.Instance.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("sounds/game");
		MMusic.Instance.play();
	}

	void Update()
	{
		if (_isCompleted)
			return;
		_spawnTimer -= Time.deltaTime;
		if (_spawnTimer <= 0)
		{
			_currentSpawnTime = UnityEngine.Random.Range(_minObjSpawnTime, _maxObjSpawnTime);
			_spawnTimer = _currentSpawnTime;
			SpawnEnemy();
		}

		_timer -= Time.deltaTime;
		// The label shows whole seconds, rounded.
		TimeLabel.text = "Time left: " + Mathf.Round(_timer) + " s";
		if (_timer <= 0)
		{
			_isCompleted = true;
			TimeLabel.text = "Time left: 0.0 s";
			// _isCompleted stops this Update, and ShowShop freezes time.
			CharacterScript.Instance.ShowShop();
		}

		_difTimer -= Time.deltaTime;
		if (_difTimer <= 0)
		{
			_difTimer = DifDeltaTime;
			RiseEnemySpawnRate();
		}
	}

	private void RiseEnemySpawnRate()
	{
		// Uses the current minimum. At level 10 the first step is (3.0−0.5)/160/5 = 0.003125 s,
		// and later steps get smaller as the minimum approaches the maximum.
		float difRate = (_maxObjSpawnTime - _minObjSpawnTime) / _levelLength / DifDeltaTime;
		_minObjSpawnTime += difRate;
	}

	public Object GetExplosionPrefab()
	{
		return ExplosionPrefab;
	}

	private void SpawnEnemy()
	{
		var enemyPrefIndex = UnityEngine.Random.Range(0, EnemyPrefs.Count());

		// Enemies spawn 10 units above the camera centre, at z = 1.
		var spawnYPos = _cam.transform.position.y + 10;
		GameObject enemy = Instantiate(EnemyPrefs[enemyPrefIndex]) as GameObject;
		var camHorizontalSize = _cam.orthographicSize*2 * _cam.aspect;
		// Clamps the random x so the enemy's renderer lies fully within the camera's width.
		var minPos = -camHorizontalSize/2+enemy.GetComponent<Renderer>().bounds.size.x / 2;
		var maxPos = camHorizontalSize/2-enemy.GetComponent<Renderer>().bounds.size.x /2;
		var spawnXPos = UnityEngine.Random.Range(minPos,maxPos);
		var spawnPos = new Vector3(spawnXPos, spawnYPos, 1);
		enemy.transform.position = spawnPos;
	}

	public Object GetBuildingPrefab()
	{
		var buildingIndex = UnityEngine.Random.Range(0, _buildingPrefabs.Length);
		return _buildingPrefabs[buildingIndex];
	}

	public void AddScore(ScoreType type)
	{
		_currentScore += _scoreValues[(int) type];
		SetScoreUi();
	}

	private void SetScoreUi()
	{
		ScoreLabel.text = _currentScore.ToString();
	}
}
