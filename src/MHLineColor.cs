/// <summary>
/// 线的颜色，从1开始：0表示没有颜色，数字小的优先
/// </summary>
public enum MHLineColor
{
    RED = 1,
    GREED,
    BLUE,
}
