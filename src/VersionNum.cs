/* 版本号 "1.2.3", 比较 major.minor
 */
public class VersionNum
{
    private string _text;
    private int _major, _minor;

    public VersionNum(string text)
    {
        _text = text;
        string[] parts = text.Split('.');
        // A part that is not a number leaves 0, so "abc" equals "0.0"; the third part is never
        // read, so "1.2.9" equals "1.2.0".
        int.TryParse(parts[0], out _major);
        if (parts.Length > 1) {
            int.TryParse(parts[1], out _minor);
        }
    }

    public bool IsMajorMinorEqual(VersionNum other)
    {
        return _major == other._major && _minor == other._minor;
    }

    public bool IsMajorMinorLess(VersionNum other)
    {
        // Major is compared first, then minor, so "1.10" counts as newer than "1.9".
        return _major < other._major || (_major == other._major && _minor < other._minor);
    }

    public override string ToString()
    {
        return _text;
    }
}
