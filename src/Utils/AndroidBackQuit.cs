using UnityEngine;
using UnityEngine.SceneManagement;

namespace TeltaNix.Utils
{
    public class AndroidBackQuit : MonoBehaviour
    {
        private void OnBackPressed()
        {
            // Unity reports the Android back button as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
