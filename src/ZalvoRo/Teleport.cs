/*
 * Toggles between two teleport visuals: each launch method activates one of the top and bottom
 * objects and deactivates the other.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class Teleport : MonoBehaviour
    {
        public GameObject topTeleport;
        public GameObject bottomTeleport;

        public void LaunchTopTeleport()
        {
            topTeleport.SetActive(true);
            bottomTeleport.SetActive(false);
        }

        public void LaunchBottomTeleport()
        {
            topTeleport.SetActive(false);
            bottomTeleport.SetActive(true);
        }
    }
}
