using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// Moves the road while a round runs: the distance, obstacle cars and coins in five lanes,
    /// hits and pick-ups, and the end of the round. A loaded Stage sets the difficulty, which
    /// its factors move after each spawn, and keeps the stage's counters.
    /// </summary>
    public class LevelController : Singleton<LevelController>
    {
        public float speed = 10f;                // metres per second
        public float spawnInterval = 1f;         // seconds between road objects
        public float obstacleRate = 0.3f;        // chance that a road object is an obstacle car
        public float spawnDistance = 50f;        // metres ahead where road objects appear

        // pool indexes in ObjectPooling
        private const int OBSTACLE = 0;
        private const int COIN = 1;

        private bool moving;
        private float spawnTimer;
        // road objects keep their lane in position.x and their distance ahead in position.y
        private readonly List<GameObject> obstacles = new List<GameObject>();
        private readonly List<GameObject> coins = new List<GameObject>();

        public void StartMoving()
        {
            moving = true;
        }

        private void Update()
        {
            if (!moving || GameManager.instance.IsStagePaused() || GameManager.instance.gameOver)
            {
                return;
            }

            Stage stage = (StageLibrary.instance != null) ? StageLibrary.instance.stage : null;
            float step = speed * Time.deltaTime * ((stage != null) ? stage.speedModifier : 1f);

            GameManager.instance.currentDistance += step;
            if (stage != null)
            {
                stage.timePassed += Time.deltaTime;
            }

            // objects the pool took back (a restart) are off the road
            obstacles.RemoveAll(obj => !obj.activeSelf);
            coins.RemoveAll(obj => !obj.activeSelf);

            spawnTimer += Time.deltaTime;
            if (spawnTimer >= ((stage != null) ? stage.spawnInterval : spawnInterval))
            {
                spawnTimer = 0;
                Spawn(stage);
            }

            PlayerCar player = GameManager.instance.currentPlayer;
            foreach (GameObject obstacle in obstacles.ToArray())
            {
                if (Passed(obstacle, step, obstacles) && InPlayerLane(obstacle))
                {
                    player.hitPoint--;
                }
            }
            foreach (GameObject coin in coins.ToArray())
            {
                if (Passed(coin, step, coins))
                {
                    if (InPlayerLane(coin))
                    {
                        GameManager.instance.currentCoinsEarned++;
                        if (stage != null)
                        {
                            stage.coinCollected++;
                        }
                    }
                    else if (stage != null)
                    {
                        stage.coinMissing++;
                    }
                }
            }

            if (player.hitPoint <= 0)
            {
                // wrecked
                if (stage != null)
                {
                    stage.cleared = true;
                    stage.gameOver = true;
                }
                StartCoroutine(UIManager.instance.GameOver());
            }
            else if (stage != null && stage.coinTarget > 0 && stage.coinCollected >= stage.coinTarget)
            {
                stage.cleared = true;
                StartCoroutine(UIManager.instance.GameOver());
            }
        }

        /// <summary>
        /// An obstacle car (chance obstacleRate, or the stage's bombSpawnRate) or a coin, in a
        /// random lane ahead.
        /// </summary>
        private void Spawn(Stage stage)
        {
            bool obstacle = Random.Range(0f, 1f) < ((stage != null) ? stage.bombSpawnRate : obstacleRate);
            GameObject obj = ObjectPooling.instance.GetPooledObject(obstacle ? OBSTACLE : COIN);
            obj.transform.position = new Vector3(Random.Range((int)CarLane.one, (int)CarLane.five + 1), spawnDistance, 0);
            obj.SetActive(true);
            (obstacle ? obstacles : coins).Add(obj);

            if (stage != null)
            {
                // faster, denser and with more obstacles after each spawn (challenge mode)
                stage.speedModifier += stage.speedFactor;
                stage.spawnInterval -= stage.spawnFactor;
                stage.bombSpawnRate += stage.bombFactor;
            }
        }

        /// <summary>
        /// Brings a road object toward the player; one that reaches the player goes back to the
        /// pool.
        /// </summary>
        private bool Passed(GameObject obj, float step, List<GameObject> list)
        {
            Vector3 position = obj.transform.position;
            position.y -= step;
            obj.transform.position = position;
            if (position.y > 0)
            {
                return false;
            }

            obj.SetActive(false);
            list.Remove(obj);
            return true;
        }

        private bool InPlayerLane(GameObject obj)
        {
            return (int)obj.transform.position.x == (int)GameManager.instance.currentPlayer.lane;
        }
    }
}
