// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): camera effect components that
// are switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects;

public class ColorCorrectionRamp : MonoBehaviour { }

public class ColorCorrectionCurves : MonoBehaviour { }

public class Grayscale : MonoBehaviour { }
