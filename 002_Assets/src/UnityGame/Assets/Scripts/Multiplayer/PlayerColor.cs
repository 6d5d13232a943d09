/// 房間座位顏色，從1開始 (ChatWindowUI.ColorCodes[color-1])
public enum PlayerColor
{
    /// <summary>
    /// Red is 1, so color-1 indexes from zero; 0 names no colour.
    /// </summary>
    Red = 1,
    Green = 2,
    Yellow = 3,
    Blue = 4,
}
