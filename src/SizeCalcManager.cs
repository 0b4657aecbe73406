/*
 * Formats a byte count as text, either in bytes or in binary kilo, mega or gigabytes with two
 * decimals, through a lazily created singleton.
 */
using UnityEngine;

internal class SizeCalcManager
{
    /// <summary>表示サイズ</summary>
    public enum DrawSize
    {
        DrawSize_Auto,
        DrawSize_Byte,
        DrawSize_KByte,
        DrawSize_MByte,
        DrawSize_GByte
    }

    private SizeCalcManager()
    {

    }

    public static SizeCalcManager mInstance = null;

    public static SizeCalcManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SizeCalcManager();
        }
        return mInstance;
    }

    public string GetSizeStr(long _Size, DrawSize _DrawSize)
    {
        double KSize = _Size / 1024.0;
        double MSize = KSize / 1024.0;
        double GSize = MSize / 1024.0;

        string result = string.Empty;
        switch (_DrawSize)
        {
            case DrawSize.DrawSize_Auto:
                // Auto picks the largest unit whose whole part is at least one. For example,
                // 1,572,864 bytes is 1536 KB and 1.5 MB, so the result is "1.50MB", while 500
                // bytes gives "500B".
                if ((int)GSize > 0)
                {
                    // F2 uses the decimal separator of the current culture.
                    result = GSize.ToString("F2") + "GB";
                }
                else if ((int)MSize > 0)
                {
                    result = MSize.ToString("F2") + "MB";
                }
                else if ((int)KSize > 0)
                {
                    result = KSize.ToString("F2") + "KB";
                }
                else
                {
                    // Negative sizes also land here, because their truncated unit values are never
                    // positive.
                    result = _Size.ToString() + "B";
                }
                break;

            case DrawSize.DrawSize_Byte:
                result = _Size.ToString() + "B";
                break;

            case DrawSize.DrawSize_KByte:
                result = KSize.ToString("F2") + "KB";
                break;

            case DrawSize.DrawSize_MByte:
                result = MSize.ToString("F2") + "MB";
                break;

            case DrawSize.DrawSize_GByte:
                result = GSize.ToString("F2") + "GB";
                break;

            // An undefined DrawSize value returns an empty string.
            default:
                break;
        }
        return result;
    }
}
