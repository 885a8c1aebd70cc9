// Stand-in for the UIWidgets asset's Switch: an on/off value the game sets and reads.
using UnityEngine;

namespace UIWidgets
{
    public class Switch : MonoBehaviour
    {
        public bool IsOn { get; set; }
    }
}
