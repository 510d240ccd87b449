/// <summary>
/// Body parts numbered from zero, so PlayerData.Hit indexes HitData by part; NONE is -1.
/// </summary>
public enum ERagdollPart : int
{
	NONE = -1,
	HEAD = 0,
	HAND = 1,
	LEG = 2,
	TORS,
	SPINE,
	HIP,
	COUNT,
}
