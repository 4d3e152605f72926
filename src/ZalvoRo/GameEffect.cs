/*
 * Singleton host that plays collection and reward animations on a separate effect camera. Targets
 * given in the main camera's world space are mapped through screen space into the effect camera's
 * world space, and each Prepare method hands the start point, the converted end point and this
 * transform as parent to SpecialAnim. A zero target position means skip, and the remaining-moves
 * projectile object is created once and reused.
 */
using System;
using UnityEngine;

namespace ZalvoRo
{
    public class GameEffect : MonoBehaviour
    {
        public Camera m_GameEffectCamera;
        public GameObject m_ProjectilesFab;
        public GameObject m_JuicyPartyFab;
        public Canvas m_Canvas;
        public Camera m_Camera;
        /// <summary>
        /// Set in Awake, so the latest instance to wake replaces any earlier one.
        /// </summary>
        public static GameEffect Instance;
        public SpecialAnim m_SpecialAnim;
        /// <summary>
        /// Created once by PrepareRemainMovesAnimation; until then, LaunchProjectiles does nothing.
        /// </summary>
        private Projectiles mProjectiles;
    
        void Awake()
        {
            Instance = this;
        }
    
        // Start is called before the first frame update
        void Start()
        {
    
        }
    
        public void ShowJuicyParty()
        {
            // Spawns the prefab with its own default transform and no parent.
            Instantiate(m_JuicyPartyFab);
        }
    
        public void PrepareRemainMovesAnimation(Vector3 position)
        {
            if (mProjectiles == null)
            {
                // The world point goes from the main camera to screen space and back through the
                // effect camera, so the projectile shows over the same spot; its z is then forced
                // to 0.
                Vector3 CanvaPositon = m_Camera.WorldToScreenPoint(position);
                Vector3 TargetPosition = m_GameEffectCamera.ScreenToWorldPoint(CanvaPositon);
    
                GameObject obj = Instantiate(m_ProjectilesFab);
                // After parenting, position, rotation and scale are set again, so the object sits
                // at the mapped point with identity rotation and unit scale under this object.
                obj.transform.parent = transform;
                obj.transform.position = new Vector3(TargetPosition.x, TargetPosition.y, 0);
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                mProjectiles = obj.GetComponent<Projectiles>();
            }
        }
    
        public void LaunchProjectiles(Vector3 position)
        {
            if (mProjectiles != null)
            {
                mProjectiles.LaunchProjectiles(position);
            }
        }
    
        Vector3 ChangePosition(Vector3 startPos, Vector3 EndPos)
        {
            // Same camera mapping as above, but the result keeps startPos.z, so the tween stays at
            // the start depth.
            Vector3 CanvaPositon = m_Camera.WorldToScreenPoint(EndPos);
            Vector3 newEndPos = m_GameEffectCamera.ScreenToWorldPoint(CanvaPositon);
            newEndPos.z = startPos.z;
            return newEndPos;
        }
    
        public void PrepareGingerbreadCollectionAnimation(Chess chess, TargetItemUI ui, CollectionOverEffect collectionOverEffect)
        {
            // The end point is the UI element's position; a null ui skips the animation.
            if (ui == null)
            {
                return;
            }
            m_SpecialAnim.CreateGingerbreadCollection(chess.transform.position, ChangePosition(chess.transform.position, ui.transform.position), ui.m_TargetImage.sprite, transform, collectionOverEffect);
        }
    
        public void PrepareFruitCollectionAnimation(Chess chess, Vector3 position, CollectionOverEffect collectionOverEffect, Sprite sprite = null)
        {
            // An exact zero position is the skip signal; any other point is converted and
            // animated.
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            // Fruit also passes the piece itself and an optional sprite, which goes through
            // unchanged even when null.
            m_SpecialAnim.CreateFruitCollection(chess.transform.position, chess, ChangePosition(chess.transform.position, position), transform, collectionOverEffect, sprite);
        }
    
        public void PrepareCakeCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreateCakeCollection(startPos, ChangePosition(startPos, position), transform, collectionOverEffect);
        }
    
        public void PrepareIceCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            // Ice and Cream pass a type constant to SpecialAnim, while the other collections pass
            // only positions.
            m_SpecialAnim.CreateIceCollection(startPos, GridType.Ice, ChangePosition(startPos, position), transform, collectionOverEffect);
        }

        public void PrepareDuckCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreateDuckCollection(startPos, ChangePosition(startPos, position), transform, collectionOverEffect);
        }

        public void PrepareFootballCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreateFootballCollection(startPos, ChangePosition(startPos, position), transform, collectionOverEffect);
        }

        public void PrepareCreamCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreateCreamCollection(startPos, GridObstacleType.Cream, ChangePosition(startPos, position), transform, collectionOverEffect);
        }
        
        public void PrepareFenceCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreateFenceCollection(startPos, ChangePosition(startPos, position), transform, collectionOverEffect);
        }

        public void PreparePectinCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreatePectinCollection(startPos, ChangePosition(startPos, position), transform, collectionOverEffect);
        }

        public void PrepareFireFlyCollectionAnimation(Vector3 startPos, Vector3 position, CollectionOverEffect collectionOverEffect)
        {
            if (position.Equals(Vector3.zero))
            {
                return;
            }
            m_SpecialAnim.CreateFireFlyCollection(startPos, ChangePosition(startPos, position), transform, collectionOverEffect);
            // Of these collection methods, only the firefly one also plays a sound here.
            SoundControl.Instance.PlayFireFlyCollection();
        }
    }
}
