using WeldaNex;

/// <summary>
/// アプリのオブジェクトの基底
/// </summary>
public class AppCustomBehaviour : SACustomBehaviour
{
}
