/// <summary>
/// Display strings for prompts and a warning, plus short suffixes for large currency amounts,
/// ordered from million upward. These are static fields, not constants, so they can be reassigned
/// at runtime and are read at each access. The suffix array holds nineteen entries. Code that
/// indexes it has to map a value's magnitude to a position starting at 0 for million.
/// </summary>
public class TextConstants
{

    public static string TapToContinue = "Tap To Continue";
    public static string TapToStart = "Tap To Start";
    public static string LevelComplete = "Level Complete";
    public static string WarningText = "Can Not Hit Adjacent Ball!";
    public static string[] CurrencyShortNotations = new string[]{"M",        // Million
                                                                    "B",    // Billion
                                                                    "T",    // Trillion
                                                                    "Qd",   // Quadrillion 
                                                                    "Qn",   // Quintillion
                                                                    "Sx",   // Sextillion
                                                                    "Sp",   // Septillion
                                                                    "O",    // Octillion
                                                                    "N",    // Nonillion
                                                                    "D",    // Decillion
                                                                    "U",    // Undecillion
                                                                    "DU",   // Duodecillion
                                                                    "R",    // Reintillion
                                                                    "QtD",  // Quatttor_decillion
                                                                    "QnD",  // Quindecillion
                                                                    "SxD",  // Sedecillion
                                                                    "SpD",  // Septdecillion
                                                                    "OtD",  // Octodecillion
                                                                    "NvD"   // Novemdecillion
    };
}
