// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects): named by a
// `using` line only; a type marks the namespace so that it exists.
namespace UnityStandardAssets.ImageEffects { public class BlurOptimized : UnityEngine.Behaviour { } }
