/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace AssetBundlePerformanceTest
{
    public class Test : MonoBehaviour
    {
    }
}
