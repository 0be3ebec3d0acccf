// Stand-in for Unity's Post Processing Stack v1 (UnityEngine.PostProcessing): holds the profile and bloom values; draws nothing.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}

	public class PostProcessingProfile : ScriptableObject
	{
		public BloomModel bloom = new BloomModel();
	}

	[System.Serializable]
	public class BloomModel
	{
		[System.Serializable]
		public struct Settings { }

		public Settings settings { get; set; }
	}
}
