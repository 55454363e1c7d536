/// <summary>
/// Has no fields or methods of its own in the shown code.
/// </summary>
public class MGDamageInfo
{
}
