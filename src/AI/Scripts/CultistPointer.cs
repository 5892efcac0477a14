using UnityEngine;

namespace AI.Scripts
{
    /// <summary>
    /// Только даёт доступ к состоянию культиста
    /// </summary>
    public class CultistPointer : MonoBehaviour
    {
        public Cultist cultist;
        public Transform visualRoot;

        private void Awake()
        {
            // Falls back to a Cultist on the same object; stays null if there is none.
            if (cultist == null)
            {
                cultist = GetComponent<Cultist>();
            }
        }
    }
}
