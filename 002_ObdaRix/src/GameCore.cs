using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Render;

namespace ObdaRix
{
    public class GraphicsInfo
    {
        public const int DEFAULT_SCREEN_WIDTH = 1280;
        public const int DEFAULT_SCREEN_HEIGHT = 720;

        public int screenWidth = DEFAULT_SCREEN_WIDTH;
        public int screenHeight = DEFAULT_SCREEN_HEIGHT;
        public bool fullScreen = true;
        /// <summary>
        /// Shader model 2.0 is the default for both vertex and pixel shaders.
        /// </summary>
        public ShaderProfile pixelShaderProfile = ShaderProfile.PS_2_0;
        public ShaderProfile vertexShaderProfile = ShaderProfile.VS_2_0;

        public GraphicsInfo() { }

        /// <summary>
        /// A field-by-field copy, so changing the copy leaves the source settings untouched.
        /// </summary>
        public GraphicsInfo(GraphicsInfo info)
        {
            this.screenWidth = info.screenWidth;
            this.screenHeight = info.screenHeight;
            this.fullScreen = info.fullScreen;
            this.pixelShaderProfile = info.pixelShaderProfile;
            this.vertexShaderProfile = info.vertexShaderProfile;
        }
    }

    public class GameCoreParams
    {
        public bool mouseVisible = false;
        public bool containMouse = false;
        public string actionPromptFontName = "fonts/prompts";
        public string actionPromptImagesLocation = "images/controls";
        /// <summary>
        /// Paths to the sound settings, wave bank and sound bank files, given relative to the
        /// working directory with their extensions included, unlike the content names above them.
        /// </summary>
        public string soundSettingsFile = @"Content/GameSound.xgs";
        public string soundWaveBankFile = @"Content/GameSound.xwb";
        public string soundSoundBankFile = @"Content/GameSound.xsb";
    }
}
