/*
 * A MonoBehaviour whose Start is empty, so it does nothing when attached.
 */
using UnityEngine;

namespace Obtanix.Test
{
    public class ProgressTest : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
