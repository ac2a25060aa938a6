/*
 * A static holder nesting AdType, whose two values are Preroll and Midroll.
 */
namespace EvnoRa
{
    public static class Enums
    {
        public enum AdType
        {
            Preroll,
            Midroll
        }
    }
}
