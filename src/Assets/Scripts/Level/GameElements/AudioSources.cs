// The sound an obstacle makes when destroyed
public enum AudioSources
{
	/// <summary>
	/// Each value maps to one clip in Obstacle.PlayDestroySound; a new value needs a case there.
	/// </summary>
	Bucket,
	Chiken,
	Duck,
	Farmer,
	House,
	Leaves,
	Pig,
	Stone,
	Wood,
	Tractor,
	Pit
}
