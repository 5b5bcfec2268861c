public enum P_BUFF
{
	// The heart: revives the player
	BUFF_U = 3
}
