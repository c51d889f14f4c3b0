/*
 * Static helpers: guarded reads of the Guide's trial and visibility flags, tiled and pulsing
 * sprite drawing, a triangle-wave pulse for blending colors or values over time, angle conversion,
 * time formatting and rounding to a power of ten. DrawPulsingText calls GetPulsedColor, which
 * calls GetPulseInterpolation, so all pulsing shares one timing.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Helper
{
    public sealed class Utils
    {
        public static bool IsXBox360()
        {
            // Returns true with no check of the running platform.
            return true;
        }

        public static bool IsTrialMode()
        {
            bool isTrialMode = false;
            try{
                 // Any exception from reading Guide.IsTrialMode is caught and discarded, leaving
                 // the default false.
                 isTrialMode = Guide.IsTrialMode;
            }catch{}
            return isTrialMode;
        }

        public static bool IsGuideVisible()
        {
            bool guideVisible = false;
            try{
                // Same guard as IsTrialMode; GameCore's pause logic reads this every frame.
                guideVisible = Guide.IsVisible;
            }catch{}
            
            return guideVisible;
        }

        public static void DrawTiledTexture(SpriteBatch batch, Texture2D texture, ref Rectangle destinationRectangle, Color color, float z)
        {
            Rectangle sourceRect = new Rectangle(0, 0, texture.Width, texture.Height);
            Rectangle destRect = destinationRectangle;
            // One extra tile per axis covers any remainder: a 100-pixel-wide rectangle with a
            // 64-pixel texture gives tilesX 2, and the Min below clips the second column to 36
            // pixels.
            int tilesX = destinationRectangle.Width / texture.Width + 1;
            int tilesY = destinationRectangle.Height / texture.Height + 1;
            for (int x = 0; x < tilesX; x++)
                for (int y = 0; y < tilesY; y++)
                {
                    // Source and destination shrink together for edge tiles, so those tiles show
                    // the top-left part of the texture instead of squeezing it.
                    sourceRect.Width = Math.Min(texture.Width, destinationRectangle.Width - x * texture.Width);
                    sourceRect.Height = Math.Min(texture.Height, destinationRectangle.Height - y * texture.Height);
                    destRect.X = destinationRectangle.X + x * texture.Width;
                    destRect.Y = destinationRectangle.Y + y * texture.Height;
                    destRect.Width = sourceRect.Width;
                    destRect.Height = sourceRect.Height;
                    batch.Draw(texture, destRect, sourceRect, color, 0,
                        Vector2.Zero, SpriteEffects.None, z);
                }
        }

        public static void DrawPulsingText(SpriteBatch batch, SpriteFont font, string text, ref Vector2 pos, Color color1, Color color2, float pulseTime, GameTime gameTime, float zDepth)
        {
            Color interpolated = GetPulsedColor(color1, color2, pulseTime, gameTime);
            batch.DrawString(font, text, pos.ToIntVector(), interpolated, 0, Vector2.Zero, 1, SpriteEffects.None, zDepth);
        }
        public static Color GetPulsedColor(Color color1, Color color2, float pulseTime, GameTime gameTime)
        {
            float alpha = GetPulseInterpolation(pulseTime, gameTime);
            return Color.Lerp(color1, color2, alpha);
        }

        public static float GetPulseInterpolation(float pulseTime, GameTime gameTime)
        {
            float time = (float)gameTime.TotalGameTime.TotalSeconds % pulseTime;
            // Triangle wave from 1 down to 0 at half the period and back to 1: with pulseTime 2,
            // t=0 gives 1, t=0.5 gives 0.5 and t=1 gives 0. So GetPulsedColor shows color2 at the
            // start of each period and color1 at its midpoint.
            return Math.Abs(((time / (pulseTime * 0.5f)) - 1));
        }
        public static float GetPulseInterpolation(float pulseTime, GameTime gameTime, float min, float max)
        {
            float alpha = GetPulseInterpolation(pulseTime, gameTime);
            return MathHelper.Lerp(min, max, alpha);
        }

        public static float Deg2Rad(float degrees)
        {
            const float portion = 0.0174533f; //degress to rad conversion factor
            return degrees * portion;
        }

        public static float Rad2Deg(float radians)
        {
            const float portion = 57.29578f;
            return radians * portion;
        }

        public static string MakeTimeString(float totalTimeSeconds)
        {
            // The fraction is dropped first: 3725.9 seconds gives 1 hour, 2 minutes and 5 seconds,
            // so the string is "01:02:05". Hours do not wrap, so 360000 seconds gives "100:00:00".
            int seconds = (int)totalTimeSeconds % 60;
            int minutes = ((int)totalTimeSeconds / 60) % 60;
            int hours = ((int)totalTimeSeconds / 3600);

            StringBuilder time = new StringBuilder();
            time.AppendFormat("{0}:{1}:{2}", hours.ToString("D2"), minutes.ToString("D2"), seconds.ToString("D2"));

            return time.ToString();
        }

        //round a value up or down to specified number of zeros
        // E.g. RoundUp(15.345, 1) -> 20
        //      RoundUp(1242.12, 2) -> 1300
        //
        //      RoundDown(15.345, 1) -> 10
        //      RoundDown(1242.12, 2) -> 1200

        public static int RoundDown(float value, int zeros)
        {
            // zeros 2 gives divisor 100; 1242.12 / 100 = 12.4212, which floors to 12, giving 1200.
            int divisor = (int)Math.Pow(10, zeros);
            float quotient = (float)Math.Floor(value / divisor);
            return (int)(quotient * divisor);
        }

        public static int RoundUp(float value, int zeros)
        {
            int divisor = (int)Math.Pow(10, zeros);
            float quotient = value / divisor;
            // The ceiling of 12.4212 is 13, giving 1300; a value already on a multiple stays the
            // same.
            return (int)(Math.Ceiling(quotient) * divisor);
        }
    }
}
