/*
 * Holds one stage's tuning values, goals and running counters as StageLibrary fills them, and
 * reports each of its three goals as localized text and as met or not met.
 */
using TeltaNix.Localization;

namespace TeltaNix.Manager
{
    /// <summary>
    /// 關卡類別(資訊) 
    /// </summary>
    public class Stage
    {
        public int stage;                        // 關卡編號 
        public float speedModifier;              // 速度修正 
        public float spawnInterval;              // 出現間隔 
        public float bombSpawnRate;              // 炸彈出現機率 
        public float speedFactor;                // 加速因子 
        public float spawnFactor;                // 出現間隔因子 
        public float bombFactor;                 // 炸彈出現因子

        public int coinTarget;                   // 收幾個星星 
        public int timeTarget;                   // 時間目標 
        public int coinMissingTarget;            // 漏掉幾個限制 

        public int coinCollected;                // 目前取得幾個星星 
        public int coinMissing;                  // 目前漏掉幾個 
        public float timePassed;                 // 已經過的時間 

        public bool cleared;                     // 是否通關 
        public bool gameOver;                    // 是否遊戲結束 

        /// <summary>
        /// 關卡中的目的 
        /// </summary>
        /// <param name="index"></param>
        /// <returns>回傳本地化後的目的字串</returns>
        public virtual string GetTarget(int index)
        {
            switch (index)
            {
                case 0:
                    // The localized TARGET1 text must contain a format placeholder, which receives
                    // coinTarget. TARGET2 likewise receives timeTarget.
                    return string.Format(LocalizationManager.instance.GetLocalizedValue("TARGET1"), coinTarget);
                case 1:
                    return string.Format(LocalizationManager.instance.GetLocalizedValue("TARGET2"), timeTarget);
                case 2:
                    return LocalizationManager.instance.GetLocalizedValue("TARGET3");
            }

            // Any index other than 0 to 2 gives an empty string here and false in IsTargetDone.
            return string.Empty;
        }

        /// <summary>
        /// 檢查目的是否達成 
        /// </summary>
        /// <param name="index">欲檢查的目的 index, 通常 0 為收幾個星星
        /// 1 為時間目標, 2 為漏掉幾個的限制 </param>
        /// <returns>回傳目的是否達成(布林值) </returns>
        public virtual bool IsTargetDone(int index)
        {
            switch (index)
            {
                case 0:
                    return coinCollected >= coinTarget;
                case 1:
                    // Met only while the elapsed time stays strictly below the target: a target of
                    // 50 fails at 50.0 seconds.
                    return timePassed < timeTarget;
                case 2:
                    // With coinMissingTarget 1, as story stages set it, this is met only while no
                    // coin has been missed.
                    return coinMissing < coinMissingTarget;
            }

            return false;
        }

        /// <summary>
        /// 重置關卡狀態 
        /// </summary>
        public void Reset()
        {
            // Only the two flags are cleared; the coin and time counters keep their values.
            cleared = false;
            gameOver = false;
        }
    }
}
