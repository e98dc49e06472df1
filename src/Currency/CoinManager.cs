using TeltaNix.Audio;
using TeltaNix.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Currency
{
    /// <summary>
    /// Coin spawned by CurrencyManager.SpawnCoin. It is flung in a random direction and destroys
    /// itself after one second unless a CoinReceiver hits it first.
    /// </summary>
    public class CoinManager : MonoBehaviour
    {
        // whether inited flag
        private bool isInit;
        // whether float flag
        private bool isFloating;
        // timer obejcet
        private float timer;
        // float time
        private float floatingTime;
        // float curve
        public AnimationCurve floatingCurve;
        // float speed
        public float floatingSpeed = 4.0f;
        // float start position
        private Vector2 floatingStartPoint;
        // receiver position
        private Vector3 receiverPosition;
        // float end point and distance
        private Vector2 distance;
        // rigidbody
        private Rigidbody2D rig2D;

        private void Awake()
        {
            rig2D = GetComponent<Rigidbody2D>();
        }

        private void Update()
        {
            // delay destroy
            if (isInit)
            {
                timer += Time.deltaTime;
                // The one-second lifetime only counts after Initialize.
                if (timer >= 1.0f)
                {
                    Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Initialize coin object
        /// </summary>
        /// <param name="receiverPosition"></param>
        public void Initialize(Vector3 receiverPosition)
        {
            this.receiverPosition = receiverPosition;

            // Random direction with impulse magnitude up to 3, since insideUnitCircle has length
            // at most 1.
            Vector2 force = UnityEngine.Random.insideUnitCircle * 3.0f;
            // Must be non-kinematic or the impulse has no effect.
            rig2D.isKinematic = false;
            rig2D.AddForce(force, ForceMode2D.Impulse);

            isInit = true;
            isFloating = false;
            timer = 0.0f;
            floatingTime = 0;
        }
    }
}
