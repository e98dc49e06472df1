/*
 * Turns ranges set in the inspector into Stage objects. Each Load method builds a fresh Stage,
 * keeps it in the public stage field and returns it, so the field holds the one loaded most
 * recently by these methods. Challenge mode starts at the easiest end of each range and carries
 * per-step factors for ramping up. Story mode fixes each value by interpolating across its range
 * by stage number, and sets coin, time and miss goals.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// 設定資料庫 
    /// </summary>
    public class StageLibrary : Singleton<StageLibrary>
    {
        /// <summary>
        /// 最大關卡 
        /// </summary>
        public int maxStage;

        /// <summary>
        /// 最小速度 
        /// </summary>
        public float minSpeedModifier;

        /// <summary>
        /// 最大速度 
        /// </summary>
        public float maxSpeedModifier;

        /// <summary>
        /// 最小出現間隔 
        /// </summary>
        public float minSpawnInterval;

        /// <summary>
        /// 最大出現間隔 
        /// </summary>
        public float maxSpawnInterval;

        /// <summary>
        /// 最小出現炸彈機率 
        /// </summary>
        public float minBombSpawnRate;

        /// <summary>
        /// 最大出現炸彈機率 
        /// </summary>
        public float maxBombSpawnRate;

        /// <summary>
        /// 關卡資訊物件 
        /// </summary>
        [HideInInspector]
        public Stage stage;

        /// <summary>
        /// 載入挑戰模式 
        /// </summary>
        public Stage LoadChallengeStage()
        {
            stage = new Stage();
            stage.stage = 0;
            stage.speedModifier = minSpeedModifier;
            // Starts at the longest spawn interval, the easy end, because intervals get harder as
            // they shrink.
            stage.spawnInterval = maxSpawnInterval;
            stage.bombSpawnRate = minBombSpawnRate;
            // The speed range is split into 100 steps: with a minimum of 1 and a maximum of 3,
            // each step is 0.02.
            stage.speedFactor = (maxSpeedModifier - minSpeedModifier) / 100f;
            stage.spawnFactor = (maxSpawnInterval - minSpawnInterval) / 100f;
            // The bomb range is split into 50 steps, half as many as speed and spawn.
            stage.bombFactor = (maxBombSpawnRate - minBombSpawnRate) / 50f;

            // timeTarget and coinMissingTarget are not set here and stay 0.
            stage.coinTarget = 0;

            stage.coinCollected = 0;
            stage.coinMissing = 0;
            stage.timePassed = 0f;

            stage.cleared = false;
            stage.gameOver = false;

            return stage;
        }

        /// <summary>
        /// 載入故事模式 
        /// </summary>
        public Stage LoadStoryStage(int stage)
        {
            this.stage = new Stage();
            this.stage.stage = stage;
            // The float cast avoids integer division. Mathf.Lerp clamps t to the range 0 to 1, so
            // stages beyond maxStage get the maximum values. With maxStage 50, stage 25 and speeds
            // 1 to 3, the result is 2.
            this.stage.speedModifier = Mathf.Lerp(minSpeedModifier, maxSpeedModifier, (float)stage / maxStage);
            // The ends are reversed, so the spawn interval shrinks as the stage number rises.
            this.stage.spawnInterval = Mathf.Lerp(maxSpawnInterval, minSpawnInterval, (float)stage / maxStage);
            this.stage.bombSpawnRate = Mathf.Lerp(minBombSpawnRate, maxBombSpawnRate, (float)stage / maxStage);
            // Factors of zero mean a story stage does not ramp up while it is played.
            this.stage.speedFactor = 0f;
            this.stage.spawnFactor = 0f;
            this.stage.bombFactor = 0f;
          
            // Stage 1 asks for 10 coins within 50 seconds.
            this.stage.coinTarget = stage + 9;
            this.stage.timeTarget = this.stage.coinTarget * 5;
            this.stage.coinMissingTarget = 1;

            this.stage.coinCollected = 0;
            this.stage.coinMissing = 0;
            this.stage.timePassed = 0f;

            this.stage.cleared = false;
            this.stage.gameOver = false;

            return this.stage;
        }
    }
}
