/*
 * Two explicitly numbered enums for button graphic states and button creation kinds; Normal and
 * SimplePreview are both 0, the defaults.
 */
namespace UI.Buttons
{
    public enum GraphicState
    {
        Normal = 0,
        Faded = 10,
        Grayscaled = 20,
    }

    public enum ButtonCreationType
    {
        SimplePreview = 00,
        PreviewWithQuality = 10,
        RoadmapPreview = 20,
        GridButton = 30,
        SlotButton = 40,
        LibraryButton = 50,


        InGame = 100,

        Any = 1000
    }
}
