// Stand-in for Cinemachine, not Cinemachine itself: a virtual camera is only what it follows;
// nothing is rendered.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : Component
    {
        public Transform Follow;
    }
}
