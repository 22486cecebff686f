/// <summary>
/// Adds nothing to Enemy, so it behaves just as its base class.
/// </summary>
public class Aranya : Enemy
{
}
