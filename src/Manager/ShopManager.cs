using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// The garage's shown vehicle and its selection.
    /// </summary>
    public class ShopManager : Singleton<ShopManager>
    {
        /// <summary>
        /// The vehicle shown in the garage: the library's index, which prev/next move.
        /// </summary>
        public int currentVehicle
        {
            get { return CharacterLibrary.instance.currentIndex; }
        }

        /// <summary>
        /// The shown vehicle becomes the one driven: saved, and its car put on the road.
        /// </summary>
        public void SelectBtn()
        {
            GameManager.instance.selectedSkin = currentVehicle;
            PlayerCarSpawner.instance.SpawnTheCar();
        }
    }
}
