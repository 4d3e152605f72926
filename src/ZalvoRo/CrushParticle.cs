/*
 * Plays a one-shot particle burst for a cleared grid piece, then removes itself once the bursts
 * stop. Each Launch method sets the particle size, caps the particle count and picks a texture for
 * the piece or obstacle. It then plays the crush system, or the dissipate system for the monster
 * variants. Every Launch method sets _willDestroyCrush, which Update polls each frame so the
 * object is destroyed only after both systems report stopped.
 */
using UnityEngine;
namespace ZalvoRo
{
    // 消除的碎粒子效果
    public class CrushParticle : MonoBehaviour
    {
        /// <summary>
        /// crush is the default burst system. dissipate is switched on only by the monster
        /// launches.
        /// </summary>
        public GameObject crush;
        public GameObject dissipate;
        public Texture2D cream_1;
        public Texture2D cream_2;
        public Texture2D cream_3;
        public Texture2D cream_4;
        public Texture2D cream_5;
        public Texture2D cream_6;
        public Texture2D ice_1;
        public Texture2D ice_2;
        public Texture2D fence;
        public Texture2D monster;
        public Texture2D monsterSplit;
        public Texture2D secretBox_red;
        public Texture2D secretBox_yellow;
        public Texture2D secretBox_blue;
        public Texture2D secretBox_green;
        public Texture2D secretBox_orange;
        public Texture2D secretBox_purple;
        public Texture2D pectin;
        public Texture2D cake;
        public Texture2D transparentPaper;

        /// <summary>
        /// Stays false until a Launch method has started a system, so Update does not destroy the
        /// object before anything plays.
        /// </summary>
        private bool _willDestroyCrush;

        private void Update()
        {
            // Both systems must be stopped, whichever one played. The flag is cleared before
            // Destroy so the destroy step runs once.
            if (_willDestroyCrush && crush.GetComponent<ParticleSystem>().isStopped && dissipate.GetComponent<ParticleSystem>().isStopped)
            {
                _willDestroyCrush = false;
                Destroy(this.gameObject);
            }
        }

        public void LaunchCreamCrush(GridObstacleType type)
        {
            // A two-argument MinMaxCurve gives each particle a random start size in that range,
            // here 0.15 to 0.25.
            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.15f, 0.25f);
            // MainModule is a handle onto the particle system, so setting fields on this local
            // changes the system itself.
            ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
            crushMain.startSize = startSize;
            crushMain.maxParticles = 15;
            // Each cream layer count maps to its own texture, cream_1 to cream_5.
            switch (type)
            {
                case GridObstacleType.Cream: 
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = cream_1;
                    break;
                case GridObstacleType.DoubleCream:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = cream_2;
                    break;
                case GridObstacleType.TripleCream:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = cream_3;
                    break;
                case GridObstacleType.QuadrupleCream:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = cream_4;
                    break;
                case GridObstacleType.PentaCream:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = cream_5;
                    break;
                // Any other obstacle type clears the texture; the burst still plays.
                default:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = null;
                    break;
            }

            // The size, count and texture set above must be in place before Play starts the burst.
            crush.GetComponent<ParticleSystem>().Play();
            // Every launch ends by setting this flag after Play, which arms the self-destroy check
            // in Update.
            _willDestroyCrush = true;
        }

        public void LaunchIceCrush(GridType type)
        {
            // Ice shards are larger than cream crumbs: start size 0.25 to 0.35, still capped at 15
            // particles.
            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.25f, 0.35f);
            ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
            crushMain.startSize = startSize;
            crushMain.maxParticles = 15;
            // Only single and double ice have textures; other grid types get none.
            switch (type)
            {
                case GridType.Ice:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = ice_1;
                    break;
                case GridType.DoubleIce:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = ice_2;
                    break;
                default:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = null;
                    break;
            }

            crush.GetComponent<ParticleSystem>().Play();
            _willDestroyCrush = true;
        }

        public void LaunchFenceCrush()
        {
            // Single-value curve: every fence piece starts at size 0.5, and at most 5 are allowed.
            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.5f);
            ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
            crushMain.startSize = startSize;
            crushMain.maxParticles = 5;
            // The fence texture is fixed, so no switch is needed.
            crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = fence;
            crush.GetComponent<ParticleSystem>().Play();
            _willDestroyCrush = true;
        }

        public void LaunchMonsterCrush()
        {
            // Monster clears use the dissipate system instead. crush is hidden and dissipate is
            // activated before it is configured and played.
            crush.SetActive(false);
            dissipate.SetActive(true);

            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.5f);
            ParticleSystem.MainModule dissipateMain = dissipate.GetComponent<ParticleSystem>().main;
            dissipateMain.startSize = startSize;
            dissipateMain.maxParticles = 5;
            dissipate.GetComponent<ParticleSystemRenderer>().material.mainTexture = monster;
            dissipate.GetComponent<ParticleSystem>().Play();
            _willDestroyCrush = true;
        }

        /// <summary>
        /// Same as LaunchMonsterCrush except that it uses the monsterSplit texture.
        /// </summary>
        public void LaunchMonsterSplitCrush()
        {
            crush.SetActive(false);
            dissipate.SetActive(true);

            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.5f);
            ParticleSystem.MainModule dissipateMain = dissipate.GetComponent<ParticleSystem>().main;
            dissipateMain.startSize = startSize;
            dissipateMain.maxParticles = 5;
            dissipate.GetComponent<ParticleSystemRenderer>().material.mainTexture = monsterSplit;
            dissipate.GetComponent<ParticleSystem>().Play();
            _willDestroyCrush = true;
        }

        public void LaunchSecretBoxCrush(ChessColor color)
        {
            // Secret box pieces use the cream crumb size and count, with a texture chosen by the
            // box colour.
            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.15f, 0.25f);
            ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
            crushMain.startSize = startSize;
            crushMain.maxParticles = 15;
            switch (color)
            {
                case ChessColor.Red:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = secretBox_red;
                    break;
                case ChessColor.Yellow:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = secretBox_yellow;
                    break;
                case ChessColor.Blue:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = secretBox_blue;
                    break;
                case ChessColor.Green:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = secretBox_green;
                    break;
                case ChessColor.Orange:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = secretBox_orange;
                    break;
                case ChessColor.Purple:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = secretBox_purple;
                    break;
                // Colours without a secret box texture clear the texture.
                default:
                    crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = null;
                    break;
            }

            crush.GetComponent<ParticleSystem>().Play();
            _willDestroyCrush = true;
        }

        public void LaunchPectinCrush()
        {
            // Pectin, transparent paper and cake share a narrower 0.15 to 0.2 size range, with up
            // to 15 particles.
            ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.15f, 0.2f);
            ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
            crushMain.startSize = startSize;
            crushMain.maxParticles = 15;
            crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = pectin;
            crush.GetComponent<ParticleSystem>().Play();
            _willDestroyCrush = true;
        }

        /// <summary>
        /// Same setup as LaunchPectinCrush but with the transparentPaper texture. The inner braces
        /// only scope the local variables.
        /// </summary>
        public void LaunchTransparentPaperCrush()
        {

            {
                ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.15f, 0.2f);
                ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
                crushMain.startSize = startSize;
                crushMain.maxParticles = 15;
                crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = transparentPaper;
                crush.GetComponent<ParticleSystem>().Play();
                _willDestroyCrush = true;
            }
        }

        /// <summary>
        /// Same setup again, with the cake texture.
        /// </summary>
        public void LaunchCakeCrush()
        {

            {
                ParticleSystem.MinMaxCurve startSize = new ParticleSystem.MinMaxCurve(0.15f, 0.2f);
                ParticleSystem.MainModule crushMain = crush.GetComponent<ParticleSystem>().main;
                crushMain.startSize = startSize;
                crushMain.maxParticles = 15;
                crush.GetComponent<ParticleSystemRenderer>().material.mainTexture = cake;
                crush.GetComponent<ParticleSystem>().Play();
                _willDestroyCrush = true;
            }
        }
    }
}
