using UnityEngine;

// A track cell: obstacle or pick-up, by its library id
public class Cell : MonoBehaviour
{
	public int id;
}
