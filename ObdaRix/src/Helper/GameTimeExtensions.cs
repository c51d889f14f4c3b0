using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Helper
{
	/// <summary>
	/// Specifies a set of methods as extension methods of the GameTime class.
	/// </summary>
	/// <remarks>
	/// USAGE
	/// 
	/// The extension methods defined here are accessible by simply including a
	/// using directive for this class in any source file. For example:
	/// 
	/// using Microsoft.Xna.Framework;	// this is required! 
	/// using MyNamespace;				// for GameTimeExtensions
	/// 
	/// Now you have access to the extension methods of this class.
	/// </remarks>
	public static class GameTimeExtensions
	{
		/// <summary>
		/// Gets the number of seconds from the last update.
		/// </summary>
		/// <param name="gameTime">
		/// A snapshot of the timing values for the current update cycle.
		/// </param>
		/// <returns>
		/// The elapsed seconds between the last update.
		/// </returns>
        public static float GetElapsedSeconds(this GameTime gameTime)
        {
            // Cast to float because XNA vector maths works in single precision.
            return (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
	}
}
