// Stands in for the Unity engine's LayerMask: layer names in a plain table.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		// The host names the user layers (8 to 31) as the project's tag manager would.
		public static void SetLayerName(int layer, string name)
		{
			names[layer] = name;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return System.Array.IndexOf(names, layerName);
		}
	}
}
