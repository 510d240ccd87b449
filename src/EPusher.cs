/// <summary>
/// Int-backed kinds numbered from zero, with NONE as the zero value.
/// </summary>
public enum EPusher : int
{
	NONE,
	ZERKAL,
	BACK,
}
