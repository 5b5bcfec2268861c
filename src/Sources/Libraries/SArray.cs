// One cell of a template block
[System.Serializable]
public struct SArray
{
	[UnityEngine.SerializeField]
	public int height;
	[UnityEngine.SerializeField]
	public int width;
	[UnityEngine.SerializeField]
	public int val;
}
