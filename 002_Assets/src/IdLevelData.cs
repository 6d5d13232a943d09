/// <summary>
/// Plain holder for a byte id and level with a 16-bit use count.
/// </summary>
public class IdLevelData {

    #region Safe Code

    public byte Id { get; set; }

    public byte Level { get; set; }

    public ushort UseCount { get; set; }

    #endregion Safe Code
}
