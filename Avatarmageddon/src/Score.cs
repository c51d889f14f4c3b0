using System;
using Microsoft.Xna.Framework;

namespace Avatarmageddon
{
    /// <summary>
    /// Keeps track of the player's score.
    /// </summary>
    public class Score
    {
        #region Score Constants
        /// <summary>
        /// All scores are whole points added to the running total; each enemy value below is a base
        /// that the time bonus then raises.
        /// </summary>
        private const int POWERUP_SCORE      = 50;  // Powerups

        private const int A_SCORE            = 100; // Green
        private const int B_SCORE            = 200; // Yellow
        private const int C_SCORE            = 300; // Blue
        private const int D_SCORE            = 400; // Aqua
        private const int E_SCORE            = 500; // Red
        private const int MINOR_BOSS_SCORE   = 1000;  // MinorBoss
        private const int MAJOR_BOSS_SCORE   = 2000;  // MajorBoss

        /// <summary>
        /// Scales the time window for the bonus by base score: a 100-point enemy has a 10-unit
        /// window, a 2000-point boss a 200-unit window.
        /// </summary>
        private const float TIME_BONUS_MODIFIER = 0.1f;  // Modifies time bonus
        #endregion

        #region Fields        
        // total score
        private int currentScore;
        #endregion

        #region Properties

        // returns current score
        public int CurrentScore
        {
            get { return currentScore; }
        }
        #endregion

        #region Constructor, Reset, and Update
        /// <summary>
        /// Creates score manager object.
        /// </summary>
        public Score()
        {
            // Constructing starts from zero through the same path as a later reset.
            Reset();
        }

        /// <summary>
        /// Resets score.
        /// </summary>
        public void Reset()
        {
            currentScore = 0;
        }

        /// <summary>
        /// Updates score state.
        /// </summary>
        /// <param name="gameTime">Provides timing values.</param>
        public void Update(GameTime gameTime)
        {
        }
        #endregion

        #region Modify Score

        /// <summary>
        /// Awards score for collecting a powerup.
        /// </summary>
        public void PowerupCollected()
        {
            currentScore += POWERUP_SCORE;
        }
        
        /// <summary>
        /// Awards score for killing an enemy.
        /// </summary>
        /// <param name="enemy">Enemy killed.</param>
        public void EnemyKilled(Enemy enemy)
        {
            // Stays 0 for a type with no case below, which gives 0 points, since the bonus is a
            // multiple of this value.
            int enemyScore = 0;

            // assign points based on type
            switch (enemy.EnemyType)
            {
                case EnemyType.A_Green:
                    enemyScore = A_SCORE;
                    break;

                case EnemyType.B_Yellow:
                    enemyScore = B_SCORE;
                    break;

                case EnemyType.C_Blue:
                    enemyScore = C_SCORE;
                    break;

                case EnemyType.D_Aqua:
                    enemyScore = D_SCORE;
                    break;

                case EnemyType.E_Red:
                    enemyScore = E_SCORE;
                    break;

                case EnemyType.MinorBoss:
                    enemyScore = MINOR_BOSS_SCORE;
                    break;

                case EnemyType.MajorBoss:
                    enemyScore = MAJOR_BOSS_SCORE;
                    break;
            }

            // award time bonus
            float timeBonusModifier = 2.0f - (Math.Min(1.0f, enemy.TimeAlive / (enemyScore * TIME_BONUS_MODIFIER)));
            // Total is base times (1 + modifier), from 3x for an instant kill down to 2x. Example:
            // a 100-point enemy alive 5 units gives ratio 0.5, modifier 1.5, 250 points.
            enemyScore += (int)(enemyScore * timeBonusModifier);

            currentScore += enemyScore;
        }
        #endregion
    }
}
