// Stand-in for the DiffuseX cross-promotion SDK (a service that is not rebuilt): each call
// logs the panel it would show.
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.DiffuseX
{
    public class DiffuseManager : Singleton<DiffuseManager>
    {
        public void ShowMoreGame()
        {
            Show(PanelType.GetNew);
        }

        // prompted: shown by the game after a round rather than by the player's tap
        public void ShowLikeUs(bool prompted)
        {
            Show(PanelType.Like);
        }

        public void ShowAboutUs()
        {
            Show(PanelType.AboutUs);
        }

        private void Show(PanelType panel)
        {
            Debug.Log("[DiffuseX] panel " + panel);
        }
    }
}
