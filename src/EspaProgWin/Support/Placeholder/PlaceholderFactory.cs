/*
 * Turns a placeholder identifier (an enum value, a plain integer or a single character) into a new
 * instance of the matching placeholder class. CreateFromInt only casts its argument and hands it
 * to CreateFromId, so the two share one mapping. CreateFromChar keeps its own parallel letter
 * table, which must be edited alongside the enum switch when a placeholder is added. Every lookup
 * builds a fresh object and returns null when nothing matches.
 */
namespace EspaProgWin.Support.Placeholder
{
    /// <summary>
    /// Conversion methods for easy creation of placeholder classes.
    /// </summary>
    public static class PlaceholderFactory
    {
        /// <summary>
        /// Create based on enumeration id.
        /// </summary>
        public static Placeholder CreateFromId(Placeholder.Type id)
        {
            // Each case constructs a new object, so callers never share an instance; enum members
            // not listed here fall through to the null return below.
            switch (id) {
                case Placeholder.Type.CodeText:           return new CodeTextPlaceholder();
                case Placeholder.Type.AddressText:        return new AddressTextPlaceholder();
                case Placeholder.Type.ObjectText:         return new ObjectTextPlaceholder();
                case Placeholder.Type.ElementText:        return new ElementTextPlaceholder();
                case Placeholder.Type.EventText:          return new EventTextPlaceholder();
                case Placeholder.Type.ParentText:         return new ParentTextPlaceholder();
                case Placeholder.Type.GrandparentText:    return new GrandparentTextPlaceholder();
                case Placeholder.Type.TypeText:           return new TypeTextPlaceholder();
                case Placeholder.Type.EventTime:          return new EventTimePlaceholder();
                case Placeholder.Type.EventDate:          return new EventDatePlaceholder();
                case Placeholder.Type.SystemTime:         return new SystemTimePlaceholder();
                case Placeholder.Type.SystemDate:         return new SystemDatePlaceholder();
                case Placeholder.Type.HexCode:            return new HexCodePlaceholder();

                // Element Placeholders
                case Placeholder.Type.Appearance:         return new AppearancePlaceholder();
                case Placeholder.Type.NewLine:            return new NewLinePlaceholder();
                case Placeholder.Type.ElementIdHost:      return new ElementIdHostPlaceholder();
                // The enum member ElementIdSequenceNo maps to ElementIdSequencePlaceholder, so the
                // two names differ slightly.
                case Placeholder.Type.ElementIdSequenceNo:return new ElementIdSequencePlaceholder();

                case Placeholder.Type.PanelNoText:        return new PanelNoTextPlaceholder();
            }
            // Reached for any enum value without a case, including values made by casting an
            // arbitrary integer, so callers must handle null.
            return null;
        }

        /// <summary>
        /// Create based on integer id.
        /// </summary>
        public static Placeholder CreateFromInt(int id)
        {
            // The cast does no range check: any int is accepted, and one that matches no listed
            // enum member yields null through CreateFromId.
            return PlaceholderFactory.CreateFromId((Placeholder.Type)id);
        }

        /// <summary>
        /// Create based on char id.
        /// </summary>
        public static Placeholder CreateFromChar(char ch)
        {
            // Matching is case-sensitive and the letters are not always initials, for example 'D'
            // is event text while 'H' and 'J' are event time and date.
            switch (ch) {
                case 'C': return new CodeTextPlaceholder();
                case 'A': return new AddressTextPlaceholder();
                case 'O': return new ObjectTextPlaceholder();
                case 'E': return new ElementTextPlaceholder();
                case 'D': return new EventTextPlaceholder();
                case 'P': return new ParentTextPlaceholder();
                case 'G': return new GrandparentTextPlaceholder();
                case 'T': return new TypeTextPlaceholder();
                case 'H': return new EventTimePlaceholder();
                case 'J': return new EventDatePlaceholder();
                case 'K': return new SystemTimePlaceholder();
                case 'L': return new SystemDatePlaceholder();
                case 'X': return new HexCodePlaceholder();

                // Element Placeholders
                case 'M': return new AppearancePlaceholder();
                case 'N': return new NewLinePlaceholder();
                case 'R': return new ElementIdHostPlaceholder();
                case 'S': return new ElementIdSequencePlaceholder();

                case 'Z': return new PanelNoTextPlaceholder();
            }
            // Any other character, lowercase letters included, gives null.
            return null;
        }
    }
}
