/*
 * Keeps button prompts for game screens in four vertical rows and draws each prompt as centred
 * text with controller button images between its text pieces. Screens register prompts with
 * AddPrompt and remove them with ClearPrompt or ClearAllPrompts, and each row holds at most one
 * prompt per owning screen. Initialize must run before any prompt is added, and LoadContent must
 * run before Draw, because they create the row lists, sprite batch, font and button textures. Draw
 * passes only prompts whose owner is VisibleAndActive to DrawPrompt, which lays out the row with
 * GetPromptYPos and DrawText.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ObdaRix;
using ObdaRix.Fonts;
using ObdaRix.Screen;
using ObdaRix.Helper;

namespace ObdaRix.Graphics
{
    public class ActionPromptManager : GameComponent
    {
        private Font fontPrompts;
        
        private SpriteBatch spriteBatch;

        /// <summary>
        /// Keyed by the int value of PromptPosition. The four lists only exist after Initialize, so
        /// any earlier AddPrompt or ClearPrompt finds no key.
        /// </summary>
        Dictionary<int, List<ActionPrompt>> prompts = new Dictionary<int, List<ActionPrompt>>();

        /// <summary>
        /// Button textures keyed by the int value of the Buttons enum. DrawPrompt can only look up
        /// the buttons that InitImages loads.
        /// </summary>
        private Dictionary<int, Texture2D> images = new Dictionary<int, Texture2D>();
        private string promptFontName = "";
        private string controlImagesLocation = "";

        public ActionPromptManager(string _promptFontName, string _controlImagesLocation)
            : base(GameCore.Game)
        {
            promptFontName = _promptFontName;
            controlImagesLocation = _controlImagesLocation;
        }

        public override void Initialize()
        {
            prompts[(int)PromptPosition.Upper] = new List<ActionPrompt>();
            prompts[(int)PromptPosition.Center] = new List<ActionPrompt>();
            prompts[(int)PromptPosition.Lower] = new List<ActionPrompt>();
            prompts[(int)PromptPosition.Lower2] = new List<ActionPrompt>();
            
            base.Initialize();
        }

        public void LoadContent()
        {
            spriteBatch = new SpriteBatch(GameCore.Game.GraphicsDevice);
            // The font is fetched by name from the shared FontManager, so that font must already
            // be registered when LoadContent runs.
            fontPrompts = GameCore.FontManager.GetFont(promptFontName);

            InitImages();
        }

        /// <summary>
        /// An owner that already has a prompt in this row has it replaced in place, keeping its
        /// slot in the list. Otherwise the prompt is appended, so a row never holds two prompts
        /// from the same screen.
        /// </summary>
        public void AddPrompt(PromptPosition pos, ActionPrompt prompt)
        {
            List<ActionPrompt> list = prompts[(int)pos];
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].owner == prompt.owner)
                {
                    list[i] = prompt;
                    return;
                }
            }
            prompts[(int)pos].Add(prompt);
        }

        public void ClearAllPrompts(GameScreen owner)
        {
            ClearPrompt(PromptPosition.Upper, owner);
            ClearPrompt(PromptPosition.Center, owner);
            ClearPrompt(PromptPosition.Lower, owner);
            ClearPrompt(PromptPosition.Lower2, owner);
        }

        /// <summary>
        /// Stops at the first match. Because AddPrompt keeps one prompt per owner per row, that
        /// match is the owner's only prompt there.
        /// </summary>
        public void ClearPrompt(PromptPosition pos, GameScreen owner)
        {
            List<ActionPrompt> list = prompts[(int)pos];
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].owner == owner)
                {
                    list.RemoveAt(i);
                    return;
                }
            }
        }


        public override void Update(GameTime gameTime)
        {
            // While the pause state is InGuide, base.Update is skipped for the whole frame.
            if (GameCore.PauseState == PauseState.InGuide)
            {
                return;
            }

            base.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            // Deferred sorting draws text and images in the order they are submitted. With
            // SaveStateMode.None, render states changed by the batch are not restored after End.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            // Draw the prompts
            foreach (KeyValuePair<int, List<ActionPrompt>> keyValue in prompts)
            {
                foreach (ActionPrompt prompt in keyValue.Value)
                {
                    // Prompts of screens in any other state stay stored but are not drawn, so they
                    // reappear once the owner is VisibleAndActive again.
                    if (prompt.owner.ScreenState == ScreenState.VisibleAndActive)
                    {
                        DrawPrompt((PromptPosition)keyValue.Key, prompt, gameTime);
                    }
                }
            }
            spriteBatch.End();
        }

        private void InitImages()
        {
            // Each texture path is controlImagesLocation plus a fixed asset name, so every listed
            // asset must exist under that content folder.
            images[(int)Buttons.Back] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerBack");
            images[(int)Buttons.A] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerButtonA");
            images[(int)Buttons.B] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerButtonB");
            images[(int)Buttons.X] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerButtonX");
            images[(int)Buttons.Y] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerButtonY");
            images[(int)Buttons.DPadUp] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerDPadUp");
            images[(int)Buttons.DPadDown] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerDPadDown");
            images[(int)Buttons.DPadLeft] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerDPadLeft");
            images[(int)Buttons.DPadRight] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerDPadRight");
            images[(int)Buttons.BigButton] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerButtonGuide");
            images[(int)Buttons.LeftShoulder] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerLeftShoulder");
            images[(int)Buttons.RightShoulder] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerRightShoulder");
            images[(int)Buttons.Start] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerStart");
            images[(int)Buttons.LeftStick] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerLeftThumbstick");
            images[(int)Buttons.RightStick] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerRightThumbstick");
            images[(int)Buttons.LeftTrigger] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerLeftTrigger");
            images[(int)Buttons.RightTrigger] = Game.Content.Load<Texture2D>(controlImagesLocation + @"/xboxControllerRightTrigger");
        }

        public void DrawPrompt(PromptPosition pos, ActionPrompt prompt, GameTime gameTime)
        {
            Rectangle titleSafeRect = GameCore.TitleSafeArea;

            // Get the button images
            Texture2D leftImage = prompt.controlLeft != 0 ? images[(int)prompt.controlLeft] : null;
            // A control value of 0 means no button on that side. Any other value must be one of
            // the buttons loaded in InitImages, or the dictionary lookup throws.
            Texture2D rightImage = prompt.controlRight != 0 ? images[(int)prompt.controlRight] : null;


            Color color = Color.White;
            if (prompt.type == PromptType.Blinking)
            {
                // A prompt whose type is Blinking must be an ActionPromptBlinking, or the cast
                // throws. The pulsed colour tints the text and the button images alike.
                ActionPromptBlinking promptBlink = (ActionPromptBlinking)prompt;
                color = Utils.GetPulsedColor(promptBlink.blinkColor, Color.White, promptBlink.blinkRate, gameTime);
            }

            Vector2 rowPos = new Vector2(0, GetPromptYPos(pos));

            float textWidthLeft = fontPrompts.SpriteFont.MeasureString(prompt.textLeft).X;
            float textWidthMiddle = fontPrompts.SpriteFont.MeasureString(prompt.textMiddle).X;
            float textWidthRight = fontPrompts.SpriteFont.MeasureString(prompt.textRight).X;

            // Each button gets a slot 1.5 times its image width. For a 40-pixel image the slot is
            // 60 pixels, and the image is drawn 0.17 × 60 = 10.2 pixels into it, which leaves
            // space on both sides.
            float buttonWidthLeft = leftImage != null ? leftImage.Width * 1.5f : 0;
            float buttonWidthRight = rightImage != null ? rightImage.Width * 1.5f : 0;
            
            // The row reads textLeft, left button slot, textMiddle, right button slot, textRight.
            // The middle text and the right slot count toward the width whether or not twoControls
            // is set.
            float totalWidth = textWidthLeft + textWidthMiddle + textWidthRight + buttonWidthLeft + buttonWidthRight;
            // Centres the row in the title-safe area. With X=64, Width=1152 and a total width of
            // 400, the row starts at 64 + 0.5 × 752 = 440.
            rowPos.X = titleSafeRect.X + 0.5f * (titleSafeRect.Width - totalWidth);

            Vector2 textPos = rowPos;

            // Draw left prompt
            DrawText(prompt.textLeft, ref textPos, ref color);

            // Draw right prompt
            Vector2 rightPromptPos = new Vector2(rowPos.X + textWidthLeft + buttonWidthLeft + textWidthMiddle + buttonWidthRight, rowPos.Y);
            // The right text sits after every earlier piece, at rowPos.X + textWidthLeft +
            // buttonWidthLeft + textWidthMiddle + buttonWidthRight.
            DrawText(prompt.textRight, ref rightPromptPos, ref color);

            // Draw left button
            if (leftImage != null)
            {
                float leftImageHeight = leftImage.Height;
                // Centres the image on the font height. For a font 30 high and an image 40 high,
                // the image starts 5 pixels above the row's y.
                Vector2 leftImagePos = new Vector2(rowPos.X + textWidthLeft + buttonWidthLeft * 0.17f,
                    GetPromptYPos(pos) + (fontPrompts.Height - leftImageHeight) * 0.5f);
                spriteBatch.Draw(leftImage, leftImagePos.ToIntVector(), color);
            }

            // Draw middle text
            if (prompt.twoControls)
            {
                // The middle text and the right button are drawn only when twoControls is set.
                Vector2 middlePromptPos = new Vector2(rowPos.X + textWidthLeft + buttonWidthLeft, rowPos.Y);
                DrawText(prompt.textMiddle, ref middlePromptPos, ref color);

                // Draw right button
                if (rightImage != null)
                {
                    float rightImageHeight = rightImage.Height;
                    Vector2 rightImagePos = new Vector2(rowPos.X + textWidthLeft + buttonWidthLeft + textWidthMiddle + buttonWidthRight * 0.17f,
                        GetPromptYPos(pos) + (fontPrompts.Height - rightImageHeight) * 0.5f);
                    spriteBatch.Draw(rightImage, rightImagePos.ToIntVector(), color);
                }
            }
        }

        /// <summary>
        /// Positions are truncated to whole pixels before drawing. The ref parameters are read and
        /// never changed.
        /// </summary>
        private void DrawText(string text, ref Vector2 pos, ref Color color)
        {
            spriteBatch.DrawString(fontPrompts.SpriteFont, text, pos.ToIntVector(), color);
        }

        public float GetPromptYPos(PromptPosition pos)
        {
            float offset = 0;
            // Each row is a fixed fraction of the title-safe height. Any other value keeps offset
            // 0, which puts the row at the top edge of the safe area.
            switch (pos)
            {
                case PromptPosition.Upper:
                    offset = 0.1f;
                    break;
                case PromptPosition.Center:
                    offset = 0.5f;
                    break;
                case PromptPosition.Lower:
                    offset = 0.82f;
                    break;
                case PromptPosition.Lower2:
                    offset = 0.9f;
                    break;
            }
            // With a safe area of Y=36 and Height=648, Lower gives 36 + 648 × 0.82 = 567.36.
            return GameCore.TitleSafeArea.Y + GameCore.TitleSafeArea.Height * offset;
        }
    }
}
