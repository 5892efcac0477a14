using UnityEngine;

namespace AI.Scripts
{
    public class SuppressRootMotion: MonoBehaviour
    {
        /// <summary>
        /// Defining this makes Unity skip applying root motion, leaving movement to other code.
        /// </summary>
        private void OnAnimatorMove()
        {
            // игнорируем движение от анимаций
        }
    }
}
