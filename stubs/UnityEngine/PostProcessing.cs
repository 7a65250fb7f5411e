// Stand-in for the engine's post-processing stack, not the real package: plain values that the host can read.
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    /// <summary>
    /// A plain class here; in the package the profile is a ScriptableObject.
    /// </summary>
    public class PostProcessingProfile
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public DepthOfFieldModel depthOfField = new DepthOfFieldModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
    }

    public abstract class PostProcessingModel
    {
        public bool enabled { get; set; }
    }

    public class ColorGradingModel : PostProcessingModel
    {
        public struct ChannelMixerSettings
        {
            public Vector3 red, green, blue;
        }

        public struct Settings
        {
            public ChannelMixerSettings channelMixer;
        }

        public Settings settings { get; set; } = new Settings
        {
            channelMixer = new ChannelMixerSettings { red = new Vector3(1, 0, 0), green = new Vector3(0, 1, 0), blue = new Vector3(0, 0, 1) }
        };
    }

    /// <summary>
    /// Has no settings here, unlike the package's depth of field model.
    /// </summary>
    public class DepthOfFieldModel : PostProcessingModel
    {
    }

    public class ChromaticAberrationModel : PostProcessingModel
    {
        public struct Settings
        {
            public float intensity;
        }

        public Settings settings { get; set; }
    }
}
