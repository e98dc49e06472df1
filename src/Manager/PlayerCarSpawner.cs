using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// Puts the selected vehicle's car on the road and hands it to the game manager.
    /// </summary>
    public class PlayerCarSpawner : Singleton<PlayerCarSpawner>
    {
        // one car prefab per vehicle, in the order of CharacterLibrary.characters
        public GameObject[] carPrefabs;
        public Transform spawnPoint;

        private GameObject car;

        private void Start()
        {
            SpawnTheCar();
        }

        /// <summary>
        /// Replaces the car by a new one of the selected vehicle, with full hit points, in the
        /// middle lane.
        /// </summary>
        public void SpawnTheCar()
        {
            if (car != null)
            {
                Destroy(car);
            }

            int skin = GameManager.instance.selectedSkin;
            car = Instantiate(carPrefabs[skin], spawnPoint);

            PlayerCar player = car.GetComponent<PlayerCar>();
            player.carHitPoint = CharacterLibrary.instance.GetCharacter(skin).health;
            player.hitPoint = player.carHitPoint;
            player.lane = PlayerLane.three;

            GameManager.instance.currentPlayer = player;
        }
    }
}
