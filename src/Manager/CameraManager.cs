using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// Moves the camera to the garage view and back.
    /// </summary>
    public class CameraManager : Singleton<CameraManager>
    {
        public Transform target;        // the garage view

        private Vector3 initPosition;

        protected override void Awake()
        {
            base.Awake();

            initPosition = transform.position;
        }

        public void MoveToTarget()
        {
            transform.position = target.position;
        }

        public void BackToInit()
        {
            transform.position = initPosition;
        }
    }
}
