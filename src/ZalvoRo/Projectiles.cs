/*
 * Spawns one projectile from the prefab at this object's position, parents it to this transform,
 * and sends it toward the given end position.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class Projectiles : MonoBehaviour
    {
        public GameObject projectilePrefab;

        public void LaunchProjectiles(Vector3 projectileEndPosition)
        {
            GameObject projectileObj = Instantiate(projectilePrefab, transform.position, Quaternion.identity,this.transform) as GameObject;
            projectileObj.GetComponent<Projectile>().LaunchProjectileWithEndPosition(projectileEndPosition);
        }
    }
}
