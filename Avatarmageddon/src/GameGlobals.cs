/*
 * Declares player-count modes and the three outcome states of a level.
 */
namespace Avatarmageddon
{
   public enum PlayMode
   {
      OnePlayer,
      TwoPlayer,
   }

   public enum GameResult
   {
      InProgress,
      LevelWon,
      LevelLost,
   }
}
