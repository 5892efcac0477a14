using TMPro;
using UnityEngine;

namespace Quest
{
    /// <summary>
    /// One entry of the on-screen quest list.
    /// </summary>
    public class QuestObject : MonoBehaviour
    {
        [SerializeField] private TMP_Text text;

        public void SetText(string hint)
        {
            text.text = hint;
        }
    }
}
