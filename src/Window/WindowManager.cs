/*
 * Wraps one custom-window controller found under this singleton and forwards both setup overloads
 * to it. Awake caches and hides the controller, so Initialize calls must come after Awake. If no
 * controller exists, each call only writes a log line and shows nothing.
 */
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Window
{
    //弹窗管理器
    public class WindowManager : Singleton<WindowManager>
    {
        private CustomWindowController customWindowController;      //自定义弹窗控制器

        protected override void Awake()
        {
            base.Awake();

            // Passing true also searches inactive children, so a controller whose object starts
            // disabled in the scene is still found.
            customWindowController = GetComponentInChildren<CustomWindowController>(true);
            if (customWindowController != null)
            {
                // Hides the window's object at startup so nothing appears before a setup call.
                customWindowController.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 弹出自定义弹窗
        /// </summary>
        /// <param name="windowId">弹窗id</param>
        /// <param name="responser">响应对象接口</param>
        /// <param name="customWindow">自定义弹窗配置</param>
        public void Initialize(int windowId, IWindowResponse responser, CustomWindow customWindow)
        {
            // Guards against a missing controller, which would otherwise throw a
            // NullReferenceException here.
            if(customWindowController != null)
            {
                customWindowController.Initialize(windowId, responser, customWindow);
            }
            else
            {
                Debug.Log("[Initialize] customWindowController is null.");
            }
        }

        /// <summary>
        /// 弹出自定义弹窗
        /// </summary>
        /// <param name="windowId">弹窗id</param>
        /// <param name="responser">响应对象接口</param>
        /// <param name="textKey">文本</param>
        /// <param name="confirmKey">YES按键文本</param>
        /// <param name="cancelKey">NO按键文本</param>
        /// <param name="confirmActive">是否激活YES按键</param>
        /// <param name="cancelActive">是否激活NO按键</param>
        /// <param name="tapActive">是否响应窗体空白点击</param>
        /// <param name="closeActive">是否可以关闭弹窗</param>
        public void Initialize(int windowId, IWindowResponse responser, 
            string textKey, string confirmKey, string cancelKey, bool confirmActive = true, bool cancelActive = true, bool tapActive = false, bool closeActive = false)
        {
            if (customWindowController != null)
            {
                // With the defaults, both YES and NO buttons are active, while blank-area taps and
                // closing are off.
                customWindowController.Initialize(windowId, responser, textKey, confirmKey, cancelKey, confirmActive, cancelActive, tapActive, closeActive);
            }
            else
            {
                Debug.Log("[Initialize] customWindowController is null.");
            }
        }
    }
}
