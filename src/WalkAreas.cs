/// <summary>
/// Walk area kinds, each a distinct single bit (1, 8, then doubling from 16 up to 524288), so
/// several can be combined into one mask with bitwise OR.
/// </summary>
public enum WalkAreas
{
    WA_Default = 1,
    WA_FlyOn = 8,
    WA_Wall1 = 16,
    WA_Wall2 = 32,
    WA_Wall3 = 64,
    WA_Wall4 = 128,
    WA_Wall5 = 256,
    WA_Wall6 = 512,
    WA_Wall7 = 1024,
    WA_Wall8 = 2048,
    WA_Door1 = 4096,
    WA_Door2 = 8192,
    WA_Door3 = 16384,
    WA_Door4 = 32768,
    WA_Door5 = 65536,
    WA_Door6 = 131072,
    WA_Door7 = 262144,
    WA_Door8 = 524288,
}
