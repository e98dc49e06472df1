using UnityEngine;

namespace TeltaNix.Manager
{
    /// <summary>
    /// The player's car on the road: its hit points and lane. While a round runs, a touch on the
    /// left or right half of the screen moves it one lane that way.
    /// </summary>
    public class PlayerCar : MonoBehaviour
    {
        public float carHitPoint;       // full hit points
        public float hitPoint;          // hit points left
        public PlayerLane lane = PlayerLane.three;

        private void Update()
        {
            if (GameManager.instance.IsStagePaused() || GameManager.instance.gameOver)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.x < Screen.width / 2 && lane > PlayerLane.one)
                {
                    lane--;
                }
                else if (Input.mousePosition.x >= Screen.width / 2 && lane < PlayerLane.five)
                {
                    lane++;
                }
            }
        }
    }
}
