/*
 * Moves an enemy back and forth across the screen and destroys it when a projectile hits it. Start
 * places the enemy on a random screen edge and starts an endless DOTween yoyo on X. The target
 * point, speed and easing all depend on the current level. A hit plays a sound, spawns an
 * explosion, adds score and destroys the enemy.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class EnemyScript : MonoBehaviour
{
    private const float BaseSpeed = 0.3f;
    private const float BaseMultiplier = 0.05f;
    private float _minX, _maxX;

    void Start()
    {
        var cam = Camera.main;
        // Visible world width of the orthographic camera; e.g. size 5 and aspect 1.6 give width
        // 16, so X spans -8 to 8.
        var cameraWidth = cam.orthographicSize * 2 * cam.aspect;
        _minX = -cameraWidth / 2;
        _maxX = cameraWidth / 2;
        var position = transform.position;
        // The integer Range excludes its upper bound, so this picks 0 or 1: left or right edge
        // with equal chance.
        position.x = UnityEngine.Random.Range(0, 2) == 0 ? _minX : _maxX;
        
        transform.position = position;
        var endValue = CalculateEndX(position.x);
        var duration = CalculateAnimDuration();
        var easeType = ChooseEaseType();
        // A loop count of -1 makes the yoyo repeat forever, until the object is destroyed.
        transform.DOMoveX(endValue, duration).SetLoops(-1, LoopType.Yoyo).SetEase(easeType);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {

        if (coll.CompareTag("Projectile"))
        {
            coll.GetComponent<ProjectileScript>().OnBecameInvisible();
            OnDeath();
        }

    }

    private void OnDeath()
    {
        SoundManagerScript.Instance.PlayExplosion();
        Instantiate(LevelManagerScript.Instance.GetExplosionPrefab(), transform.position,
            Quaternion.identity);
        LevelManagerScript.Instance.AddScore(LevelManagerScript.ScoreType.Enemy);
        Destroy(gameObject);
    }

    private float CalculateEndX(float curX)
    {
        
        if (curX > 0)
        {
            // One roll in three stops at the centre (0); otherwise the enemy crosses to the
            // opposite edge.
            return UnityEngine.Random.Range(0,3)== 0 ? 0 : _minX;
        }
        return UnityEngine.Random.Range(0, 3) == 0 ? 0 : _maxX;
        
    }

    private Ease ChooseEaseType()
    {
        var curLevel = LevelsInfo.GetCurrentLevel();
        var levelCount = LevelManagerScript.LevelsCount;
        
        // Factor is round(6 * level / levelCount); e.g. level 5 of 10 gives 3, so only the first
        // three eases below can be picked.
        int factor = Convert.ToInt16(6f*(1f - ((float) levelCount - curLevel)/levelCount));
        
        // At level 0 the factor is 0, and Range(0, 0) would always return 0; raising it to 1 gives
        // the same result explicitly.
        if (factor == 0)
        {
            factor = 1;
        }

        var randNum = UnityEngine.Random.Range(0, factor);

        switch (randNum)
        {
            case 0:
                return Ease.Linear;
            case 1:
                return Ease.InQuad;
            case 2:
                return Ease.OutQuad;
            case 3:
                return Ease.InOutQuint;
            case 4:
                return Ease.InExpo;
            case 5:
                return Ease.OutExpo;

        }

        return Ease.Linear;

    }

    private float CalculateAnimDuration()
    {
        // E.g. level 4 gives 0.3 + 0.05 * 4 = 0.5 as the top speed.
        var maxSpeed = BaseSpeed + BaseMultiplier*LevelsInfo.GetCurrentLevel();

        var speed = UnityEngine.Random.Range(BaseSpeed, maxSpeed+0.01f);
        // Speed is in units per second, so its inverse is the time of one sweep; e.g. speed 0.5
        // gives 2 seconds.
        return 1f/speed;
    }
    

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
