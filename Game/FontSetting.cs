using System;

/// <summary>
/// One entry of CyraRelSettings' font list. Nothing in the game reads an entry's contents, so it
/// holds none.
/// </summary>
[Serializable]
public class FontSetting
{
}
