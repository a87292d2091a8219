// Stands in for Unity Standard Assets' camera rig UnityStandardAssets.Cameras.FreeLookCam (with the
// SetTarget/Target of its base AbstractTargetFollower): each frame it moves its transform toward
// the target (Lerp by deltaTime times a move speed of 1).
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        const float moveSpeed = 1f;
        Transform target;

        public Transform Target { get { return target; } }

        public void SetTarget(Transform newTransform)
        {
            target = newTransform;
        }

        void Update()
        {
            if (target == null) return;
            transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * moveSpeed);
        }
    }
}
