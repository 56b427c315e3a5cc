/*
 * Gives each thread type a distinct integer code, covering 0 through 11 with no gaps or
 * duplicates.
 */
namespace Welletec.Vertical.ReferenceData.Enums;

/// <summary>
/// Тип резьбы
/// </summary>
public enum ThreadType
{
    /// <summary>
    /// Every other member derives from M, so changing it shifts all codes.
    /// </summary>
    M = 0,
    MJ = M + 9, // 9
    Tr = 1 + M + 1, // 2
    TrMulti = Tr + 1, // 3
    S = TrMulti + 1, // 4
    S45 = S + 6, // 10
    G = S + 1, // 5
    R = G + 2, // 7
    MK = G + 1, // 6
    K = R + 1, // 8
    Kp = S45 + 1, // 11
}
