// Stand-in for the XNA Framework 3.1 (the game's host): the system dialogs; visible only when a test says so, and the game runs as a trial.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The game is not bought: IsTrialMode stays true unless a test sets SimulateTrialMode false.
    /// The storage device selector completes at once with the one storage device; a message box
    /// is shown in the terminal and answered with gamepad one.
    /// </summary>
    public static class Guide
    {
        private static readonly StorageDevice storageDevice = new StorageDevice();

        /// <summary>
        /// Test hook: what IsTrialMode returns; true unless a test sets it false.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        /// <summary>
        /// Test hook: when true, the storage device selector gives no device.
        /// </summary>
        public static bool SimulateNoStorageDevice { get; set; }

        /// <summary>
        /// Test hook: what IsVisible returns; false unless a test sets it true.
        /// </summary>
        public static bool SimulateVisible { get; set; }

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return SimulateVisible; }
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return new MessageBoxResult(title, text, buttons, focusButton, callback, state);
        }

        /// <summary>
        /// The index of the button picked, or null when the box was closed without a choice.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBoxResult)result).PickedButton;
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult(callback, state);
            result.Complete(true);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return SimulateNoStorageDevice ? null : storageDevice;
        }
    }
}
