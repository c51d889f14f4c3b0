/*
 * Shows a fixed sequence of eight tutorial pages, each centered in the title-safe area over a menu
 * background. LoadContent loads the background and pages, adds a blinking continue and back prompt
 * and starts music; HandleInput advances or leaves, and Draw shows the current page.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.Screen;
using System.Collections.Generic;


namespace Avatarmageddon
{
   class TutorialScreen : GameScreen
   {
      /// <summary>
      /// A float compared with int indices; it must match the number of tutorial image files.
      /// </summary>
      const float NUM_TUTORIALS = 8;
      const string ACCEPT_CUE = "Menu_Accept";

      private Texture2D texBackground;
      private List<Texture2D> tutorials = new List<Texture2D>();
      /// <summary>
      /// Zero-based page index; reaching NUM_TUTORIALS exits the screen.
      /// </summary>
      private int currentTutorial = 0;

      public TutorialScreen()
      {
      }

      public override void LoadContent()
      {
         ContentManager content = GameCore.Game.Content;

         texBackground = content.Load<Texture2D>("images/menus/menuBackground");

         for (int i = 1; i <= NUM_TUTORIALS; i++)
         {
            // Files are numbered from 1, so tutorial1 sits at index 0 and tutorial8 at index 7.
            Texture2D tex = content.Load<Texture2D>("images/menus/tutorials/tutorial" + i);
            tutorials.Add(tex);
         }

         GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower2, new ActionPromptBlinking(this, "", Buttons.A, "Continue     ", Buttons.B, "Back", 1, Color.LightGray));

         GameCore.SoundManager.PlayMusic("Music_Credits", false);

         base.LoadContent();
      }

      /// <summary>
      /// Select turns to the next page and leaves after the last one; cancel leaves at once.
      /// </summary>
      public override void HandleInput()
      {
         InputManager input = GameCore.InputManager;

         if (input.MenuCancel)
         {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);
            ExitScreen();
         }
         else if (input.MenuSelect)
         {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);
            currentTutorial++;
            // On the last page, index 7, select raises it to 8 and exits.
            if (currentTutorial == NUM_TUTORIALS) ExitScreen();
         }
      }

      public override void Draw(GameTime gameTime)
      {
         Rectangle safeArea = GameCore.TitleSafeArea;
         SpriteBatch batch = GameCore.ScreenManager.SpriteBatch;
         batch.Draw(texBackground, Vector2.Zero, Color.White);

         // Guards the frame drawn while the screen exits, when the index is 8 and out of range.
         if (currentTutorial < NUM_TUTORIALS)
         {
            // Centers the page: a safe area at x 64 and 1152 wide with an 800-wide image gives x =
            // 64 + 176 = 240.
            Vector2 pos = new Vector2(safeArea.X + (safeArea.Width - tutorials[currentTutorial].Width) * .5f,
                  safeArea.Y + (safeArea.Height - tutorials[currentTutorial].Height) * .5f);
            batch.Draw(tutorials[currentTutorial], pos, Color.White);
         }
      }
   }
}
