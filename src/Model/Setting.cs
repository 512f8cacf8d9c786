using System.Globalization;

namespace IXRALIN.Model
{
    /// <summary>
    /// Formatting shared by the texts the main window writes (coordinates, lengths, zoom). The
    /// invariant culture always writes "." as the decimal point, like the thread culture that
    /// App sets at startup.
    /// </summary>
    public static class Setting
    {
        public static readonly CultureInfo CULTUREINFO = CultureInfo.InvariantCulture;
    }
}
