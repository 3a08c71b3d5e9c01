/*
 * Plain data types for the box's settings: name and value pairs, the effect, direction and
 * mouse-function enums, colours, effect state and detail, and the profile fields that SystemOper
 * edits and stores as JSON.
 */
namespace Zalmenia.Equipment.Entity.Lib
{
    public class EnumItem
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }

    public enum EffectType { LOGO, RECTANGLE, CIRCLE, Spectrum }

    public enum DirectionType { Clockwise, CounterClockwise }

    /// <summary>
    /// The mouse functions a button can be given with SetButton.
    /// </summary>
    public enum KeyType { Left, Right, Middle, Back, Forward, DpiUp, DpiDown, Sniper, Disable }

    public class RGB
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public RGB(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }
    }

    public class BaseEffectInfo
    {
        public EnumItem CurrEffect { get; set; }
        /// <summary>
        /// New effect state starts enabled.
        /// </summary>
        public bool EffectEnable { get; set; } = true;
    }

    public class BaseEffectDetailInfo
    {
        public EnumItem Effect { get; set; }
        public bool IsSupportRandomColor { get; set; }
        public bool IsSupportColorBar { get; set; }
        public bool IsSupportDirection { get; set; }
        public int Speed { get; set; }
        public int SpeedStep { get; set; }
        /// <summary>
        /// Speed and brightness ceilings default to 100 when not set.
        /// </summary>
        public int MaxSpeed { get; set; } = 100;
        public int Brightness { get; set; }
        public int MaxBrightness { get; set; } = 100;
        public RGB CurRGB { get; set; }
        public DirectionType CurDirection { get; set; }
        public EnumItem[] DirectionList { get; set; }
        public string ColorBar { get; set; }
    }

    public class T_ProfileInfoBase
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// Button id to its assignment: the kind first ("Button", "Keyboard", "Macro", "App",
        /// "Text"), then its values.
        /// </summary>
        public Dictionary<string, string[]> Buttons { get; set; } = new Dictionary<string, string[]>();
        /// <summary>
        /// Index into DpiValues; SystemOper keeps it between 0 and the last stage.
        /// </summary>
        public int DpiIndex { get; set; }
        /// <summary>
        /// Starts with one stage whose value is 0.
        /// </summary>
        public int[] DpiValues { get; set; } = new int[1];
        public int Lod { get; set; }
        public int Rate { get; set; }
        public int KeyBoardLayer { get; set; }
        /// <summary>
        /// Key name to blocked flag; SetKeyBoardGame writes the ConsoleKey name and sets the flag
        /// to true only for "1".
        /// </summary>
        public Dictionary<string, bool> BlockedKeys { get; set; } = new Dictionary<string, bool>();
    }
}
