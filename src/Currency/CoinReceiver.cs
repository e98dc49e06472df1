/*
 * Any 2D collision with this object destroys the other object, plays the receive sound if an
 * AudioPlayer exists, and starts the currency display rolling.
 */
using TeltaNix.Audio;
using TeltaNix.Utils;
using UnityEngine;

namespace TeltaNix.Currency
{
    public class CoinReceiver : MonoBehaviour
    {
        public AudioClip coinReceived;

        private void OnCollisionEnter2D(Collision2D other)
        {
            // destroy coin object
            Destroy(other.gameObject);

            // play receive SFX
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(coinReceived, 1.0f);
            }

            if (CurrencyManager.instance != null)
            {
                // Rolling moves the shown balance toward the already-updated stored balance.
                CurrencyManager.instance.StartRolling();
            }
        }
    }
}
