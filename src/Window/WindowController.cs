/*
 * Base for modal windows: Initialize stores an id and a listener and shows the window, and Confirm
 * or Cancel hide it and report YES or NO with that id.
 */
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Audio;

namespace TeltaNix.Window
{
    public class WindowController : MonoBehaviour
    {
        int windowId;
        IWindowResponse responser;

        public virtual void Initialize(int windowId = 0, IWindowResponse responser = null)
        {
            this.windowId = windowId;
            this.responser = responser;

            gameObject.SetActive(true);
        }

        public void Confirm() 
		{
			if (AudioPlayer.instance != null)
			{
				AudioPlayer.instance.PlaySFX(1.0f);
			}

			Response(ResponseCode.YES); 
		}

        public void Cancel() 
		{
			if (AudioPlayer.instance != null)
			{
				AudioPlayer.instance.PlaySFX(0.7f);
			}

			Response(ResponseCode.NO);
		}

        protected virtual void Response(ResponseCode responseCode) 
        {
            gameObject.SetActive(false);

            // With no listener the window just closes.
            if (responser != null)
            {
                responser.OnWindowResponse(windowId, responseCode);
            }
        }
    }
}
