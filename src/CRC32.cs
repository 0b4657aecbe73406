/// <summary>
/// CRC32
/// </summary>
public class CRC32 {
    /// <summary>
    /// CRC32 Table Length
    /// </summary>
    private const int TABLE_LENGTH = 256;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    private CRC32() {
    }
    /// <summary>
    /// Built once, when the class is first used, and shared by every call.
    /// </summary>
    private static readonly uint[] crcTable = MakeCrcTable();

    /// <summary>
    /// CRC値を取得します
    /// </summary>
    /// <param name="buf">検査対象バイト配列</param>
    /// <param name="startPosition">検査開始バイト位置</param>
    /// <param name="length">検査バイト長</param>
    /// <returns>CRC値</returns>
    public static uint GetValue(byte[] buf, int startPosition, int length) {
        // Standard CRC-32: the initial value and the final XOR are both 0xFFFFFFFF. For example,
        // the ASCII bytes "123456789" give 0xCBF43926.
        return UpdateCrc(0, buf, startPosition, length) ^ uint.MaxValue;
    }

    /// <summary>
    /// CRCを更新します
    /// </summary>
    /// <param name="crcBegin">初期値</param>
    /// <param name="buf">検査対象バイト配列</param>
    /// <param name="startPosition">検査開始バイト位置</param>
    /// <param name="length">検査バイト長</param>
    /// <returns>計算後のCRC値。（※GetValue()で得られた値とは値が一致しないので、別名でAPIを切った経緯がある）</returns>
    private static uint UpdateCrc(uint crcBegin, byte[] buf, int startPosition, int length) {
        // UpdateCrc returns the register without the final XOR, which GetValue applies.
        uint crc = crcBegin ^ uint.MaxValue;

        // startPosition + length must stay within buf, or the indexer throws.
        for (int n = startPosition; n < startPosition + length; n++) {
            crc = crcTable[(crc ^ buf[n]) & 0xff] ^ (crc >> 8);
        }

        return crc;
    }

    /// <summary>
    /// CRCの計算テーブルを作成する
    /// </summary>
    /// <returns>計算テーブル</returns>
    private static uint[] MakeCrcTable() {
        uint[] table = new uint[TABLE_LENGTH];

        uint c = 0;

        for (uint n = 0; n < 256; n++) {
            c = n;
            for (uint k = 0; k < 8; k++) {
                if ((c & 1) != 0) {
                    // 0xEDB88320 is the CRC-32 polynomial in bit-reversed form, which matches the
                    // low-bit-first loop.
                    c = 0xedb88320 ^ (c >> 1);
                }
                else {
                    c = c >> 1;
                }
            }
            table[n] = c;
        }
        return table;
    }
};
