/*
 * Shows one splash texture when the gameplay screen reports that the level is ending. The texture
 * is chosen in this order: boss defeated, base destroyed, and otherwise player death. The flag
 * keeps the splash from being started again until Reset clears it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Avatarmageddon
{
    internal class HUDLevelOverReadabilities : HUDObject
    {
        private const float GROW_TIME = .5f;
        
        private const string WIN_TEXTURE = "images/hud/bossDefeated";
        private const string LOSE_PLAYER_TEXTURE = "images/hud/playerDeath";
        private const string LOSE_BASE_TEXTURE = "images/hud/baseDestroyed";

        private bool playingLevelEndingReadability;

        public HUDLevelOverReadabilities(HUD hud, float zDepth, string _name)
            : base(hud, zDepth, _name)
        {
            Reset();
        }

        public override void Reset()
        {
            playingLevelEndingReadability = false;
        }

        public override void Update()
        {
            GameplayScreen gameplayScreen = MyGameCore.GameManager.GameplayScreen;
            // LevelEnding stays true across frames, so the flag is what limits this to a single
            // DoSplashTexture call per ending.
            if (!playingLevelEndingReadability && gameplayScreen.LevelEnding)
            {
                playingLevelEndingReadability = true;
                // A defeated boss takes priority over a destroyed base, and any other ending
                // counts as the player's death.
                if (gameplayScreen.BossDefeated)
                {
                    HUD.DoSplashTexture(GROW_TIME, WIN_TEXTURE);
                }
                else if (gameplayScreen.PlayerBase.BaseDestroyed)
                {
                    HUD.DoSplashTexture(GROW_TIME, LOSE_BASE_TEXTURE);
                }
                else
                {
                    HUD.DoSplashTexture(GROW_TIME, LOSE_PLAYER_TEXTURE);
                }
            }            
        }
    }
}
