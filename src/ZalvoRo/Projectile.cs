/*
 * Flies a projectile toward a target with SmoothDamp and destroys it once x and y are both within
 * 0.01 of the aim point.
 */
using UnityEngine;

namespace ZalvoRo
{
    public class Projectile : MonoBehaviour
    {
        Vector3 _endPosition = Vector3.zero;
        bool _hasCreatedProjectile = false;

        Vector3 _velocity;

        public void LaunchProjectileWithEndPosition(Vector3 endPosition)
        {
            _endPosition = endPosition;
            _hasCreatedProjectile = true;

            // Extends the aim a tenth beyond the target along the launch line; for example, from
            // (0,0,0) toward (10,0,0) the aim becomes (11,0,0). The object is still moving when it
            // crosses the target instead of easing to a stop on it.
            _endPosition = _endPosition + (_endPosition - transform.position) / 10.0f;
        }

        void Update()
        {
            if (_hasCreatedProjectile == true)
            {
                transform.position = Vector3.SmoothDamp(transform.position, _endPosition, ref _velocity, 0.1f);

                if (Mathf.Abs(transform.position.y - _endPosition.y) < 0.01f)
                {
                    if (Mathf.Abs(transform.position.x - _endPosition.x) < 0.01f)
                    {
                        _hasCreatedProjectile = false;
                        Destroy(gameObject);
                    }
                }
            }
        }
    }
}
