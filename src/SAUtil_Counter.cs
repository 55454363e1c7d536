/// <summary>
/// カウンタ (DRWwwBase が持つだけで、数える処理はまだ呼ばれていない)
/// </summary>
public class SAUtil_Counter
{
}
