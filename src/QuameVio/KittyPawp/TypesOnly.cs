using UnityEngine;

namespace QuameVio.KittyPawp
{
    // Named by first-commit interfaces; nothing calls them yet.
    public class ParticleEffectPoolable : MonoBehaviour
    {
    }

    public class CoinStore : MonoBehaviour
    {
    }

    public class BoostersUI : MonoBehaviour
    {
    }
}
