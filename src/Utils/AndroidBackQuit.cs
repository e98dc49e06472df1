/*
 * Quits the application when Escape, which Android's back button also sends, is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TeltaNix.Utils
{
    public class AndroidBackQuit : MonoBehaviour
    {
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
