// Stand-in for the DigitalRuby LightningBolt asset: a bolt between two objects. Nothing is drawn; it holds its ends.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject StartObject;
        public GameObject EndObject;
    }
}
