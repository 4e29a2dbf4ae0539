/*
 * A Lock fed from the keyboard: each frame, every typed character except control characters such
 * as backspace or enter is entered as a one-character symbol.
 */
namespace ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks
{
    using Input = UnityEngine.Input;

    public class FreeTypeLock : Lock
    {
        void Update()
        {
            foreach (char c in Input.inputString)
            {
                if (!char.IsControl(c))
                {
                    Enter(c.ToString());
                }
            }
        }
    }
}
